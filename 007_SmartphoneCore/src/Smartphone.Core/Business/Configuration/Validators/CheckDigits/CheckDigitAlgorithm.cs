using System.Linq;

namespace Smartphone.Core.Business.Configuration.Validators.CheckDigits
{
    /// <summary>
    /// Base of the numeric check digit algorithms: the check digit is the last digit of the barcode and is
    /// calculated from the digits before it. Characters that are not digits (separators, brackets around an
    /// application identifier, letters of a prefix) are not part of the calculation.
    /// </summary>
    public abstract class CheckDigitAlgorithm : ICheckDigitAlgorithm
    {
        public virtual bool ValidateCheckSum(string barcode)
        {
            var digits = GetDigits(barcode);
            if (digits.Length < 2)
            {
                return false;
            }

            return Calculate(digits.Substring(0, digits.Length - 1)) == digits[digits.Length - 1] - '0';
        }

        public virtual int GetCheckDigit(string barcode, bool hasExistingCheckDigit = false)
        {
            var digits = GetDigits(barcode);
            if (hasExistingCheckDigit && digits.Length > 0)
            {
                digits = digits.Substring(0, digits.Length - 1);
            }

            return Calculate(digits);
        }

        /// <summary>
        /// Calculates the check digit of the given digits.
        /// </summary>
        /// <param name="digits">The digits the check digit protects, without the check digit.</param>
        protected abstract int Calculate(string digits);

        protected static string GetDigits(string barcode)
        {
            return barcode == null ? string.Empty : new string(barcode.Where(c => c >= '0' && c <= '9').ToArray());
        }
    }
}
