namespace Smartphone.Core.Business.Configuration.Validators.CheckDigits
{
    /// <summary>
    /// GS1 modulo 10 check digit, used by SSCC, UPC-A and EAN/UCC-13: from the right, the digits are weighted
    /// 3, 1, 3, 1, ... and the check digit brings the sum up to the next multiple of 10. Leading zeros (such as
    /// the application identifier 00 before an SSCC) do not change it.
    /// </summary>
    public class Gs1CheckDigitAlgorithm : CheckDigitAlgorithm
    {
        protected override int Calculate(string digits)
        {
            var sum = 0;
            var weight = 3;
            for (var i = digits.Length - 1; i >= 0; i--)
            {
                sum += (digits[i] - '0') * weight;
                weight = 4 - weight;
            }

            return (10 - sum % 10) % 10;
        }
    }
}
