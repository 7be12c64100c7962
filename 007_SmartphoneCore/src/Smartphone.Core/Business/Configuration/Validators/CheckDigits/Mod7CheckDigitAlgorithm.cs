namespace Smartphone.Core.Business.Configuration.Validators.CheckDigits
{
    /// <summary>
    /// Modulo 7 check digit: the remainder of the number divided by 7.
    /// </summary>
    public class Mod7CheckDigitAlgorithm : CheckDigitAlgorithm
    {
        protected override int Calculate(string digits)
        {
            var remainder = 0;
            foreach (var c in digits)
            {
                remainder = (remainder * 10 + (c - '0')) % 7;
            }

            return remainder;
        }
    }
}
