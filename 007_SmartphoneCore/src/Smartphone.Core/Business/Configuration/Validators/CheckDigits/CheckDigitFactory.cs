namespace Smartphone.Core.Business.Configuration.Validators.CheckDigits
{
    /// <summary>
    /// Gives the check digit algorithm of a barcode mask's check digit type.
    /// </summary>
    public class CheckDigitFactory : ICheckDigitFactory
    {
        public ICheckDigitAlgorithm GetAlgorithm(BarcodeMaskCheckDigitType type)
        {
            switch (type)
            {
                case BarcodeMaskCheckDigitType.Sscc:
                case BarcodeMaskCheckDigitType.Upca:
                case BarcodeMaskCheckDigitType.EanUcc13:
                    return new Gs1CheckDigitAlgorithm();
                case BarcodeMaskCheckDigitType.UpuInternational:
                    return new UpuS10CheckDigitAlgorithm();
                case BarcodeMaskCheckDigitType.Mod7:
                    return new Mod7CheckDigitAlgorithm();
                case BarcodeMaskCheckDigitType.Modulus11:
                    return new Modulus11CheckDigitAlgorithm();
                case BarcodeMaskCheckDigitType.Elads:
                    // Nothing here defines the ELADS scheme further: it is taken as the Luhn modulo 10 check digit
                    return new LuhnCheckDigitAlgorithm();
                case BarcodeMaskCheckDigitType.Verhoeff:
                    return new VerhoeffCheckDigitAlgorithm();
                default:
                    // None: the barcode carries no check digit
                    return null;
            }
        }
    }
}
