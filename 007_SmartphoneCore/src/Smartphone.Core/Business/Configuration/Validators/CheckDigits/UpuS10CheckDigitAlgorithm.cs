namespace Smartphone.Core.Business.Configuration.Validators.CheckDigits
{
    /// <summary>
    /// UPU S10 check digit of international mail items (e.g. RR123456785GB): two service letters, an 8 digit
    /// serial number, the check digit and the two letter country code. The serial digits are weighted
    /// 8, 6, 4, 2, 3, 5, 9, 7; the check digit is 11 less the remainder of the sum divided by 11, where 10 gives
    /// 0 and 11 gives 5.
    /// </summary>
    public class UpuS10CheckDigitAlgorithm : CheckDigitAlgorithm
    {
        private const int SerialLength = 8;
        private static readonly int[] Weights = { 8, 6, 4, 2, 3, 5, 9, 7 };

        public override bool ValidateCheckSum(string barcode)
        {
            var digits = GetDigits(barcode);
            if (digits.Length != SerialLength + 1)
            {
                return false;
            }

            return Calculate(digits.Substring(0, SerialLength)) == digits[SerialLength] - '0';
        }

        public override int GetCheckDigit(string barcode, bool hasExistingCheckDigit = false)
        {
            // The serial number is the first 8 digits, whether the check digit follows them or not
            var digits = GetDigits(barcode);
            return Calculate(digits.Length > SerialLength ? digits.Substring(0, SerialLength) : digits);
        }

        protected override int Calculate(string digits)
        {
            var sum = 0;
            for (var i = 0; i < digits.Length && i < SerialLength; i++)
            {
                sum += (digits[i] - '0') * Weights[i];
            }

            var check = 11 - sum % 11;
            switch (check)
            {
                case 10:
                    return 0;
                case 11:
                    return 5;
                default:
                    return check;
            }
        }
    }
}
