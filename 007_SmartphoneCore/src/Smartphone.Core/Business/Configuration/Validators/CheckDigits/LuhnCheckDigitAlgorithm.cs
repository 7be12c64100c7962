namespace Smartphone.Core.Business.Configuration.Validators.CheckDigits
{
    /// <summary>
    /// Luhn (modulo 10, double-add-double) check digit: from the right, every other digit starting with the
    /// last data digit is doubled (9 taken off results above 9) and the check digit brings the sum up to the
    /// next multiple of 10.
    /// </summary>
    public class LuhnCheckDigitAlgorithm : CheckDigitAlgorithm
    {
        protected override int Calculate(string digits)
        {
            var sum = 0;
            var doubled = true;
            for (var i = digits.Length - 1; i >= 0; i--)
            {
                var value = digits[i] - '0';
                if (doubled)
                {
                    value *= 2;
                    if (value > 9)
                    {
                        value -= 9;
                    }
                }

                sum += value;
                doubled = !doubled;
            }

            return (10 - sum % 10) % 10;
        }
    }
}
