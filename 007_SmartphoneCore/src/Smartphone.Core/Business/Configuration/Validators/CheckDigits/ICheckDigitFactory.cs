/*
 * Maps a BarcodeMaskCheckDigitType value to the algorithm object that implements it.
 */
namespace Smartphone.Core.Business.Configuration.Validators.CheckDigits
{
    public interface ICheckDigitFactory
    {
        ICheckDigitAlgorithm GetAlgorithm(BarcodeMaskCheckDigitType type);
    }
}
