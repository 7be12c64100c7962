namespace Smartphone.Core.Business.Configuration.Validators.CheckDigits
{
    /// <summary>
    /// Modulus 11 check digit: from the right, the digits are weighted 2, 3, 4, 5, 6, 7, 2, 3, ... and the check
    /// digit is 11 less the remainder of the sum divided by 11; the results 10 and 11 give 0.
    /// </summary>
    public class Modulus11CheckDigitAlgorithm : CheckDigitAlgorithm
    {
        protected override int Calculate(string digits)
        {
            var sum = 0;
            var weight = 2;
            for (var i = digits.Length - 1; i >= 0; i--)
            {
                sum += (digits[i] - '0') * weight;
                weight = weight == 7 ? 2 : weight + 1;
            }

            var check = 11 - sum % 11;
            return check >= 10 ? 0 : check;
        }
    }
}
