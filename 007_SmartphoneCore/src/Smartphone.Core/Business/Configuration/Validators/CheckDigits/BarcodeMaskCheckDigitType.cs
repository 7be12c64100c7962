/*
 * Check digit schemes for barcode masks, numbered from one, so a zero value matches no member.
 */
namespace Smartphone.Core.Business.Configuration.Validators.CheckDigits
{
    public enum BarcodeMaskCheckDigitType
    {
        None = 1,
        Sscc,
        UpuInternational,
        Mod7,
        Upca,
        EanUcc13,
        Modulus11,
        Elads,
        Verhoeff
    }
}
