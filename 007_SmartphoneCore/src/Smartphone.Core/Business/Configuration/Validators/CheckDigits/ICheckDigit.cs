/*
 * A check digit scheme that can validate a whole barcode or compute its check digit.
 */
namespace Smartphone.Core.Business.Configuration.Validators.CheckDigits
{
    public interface ICheckDigitAlgorithm
    {
        bool ValidateCheckSum(string barcode);
        int GetCheckDigit(string barcode, bool hasExistingCheckDigit = false);
    }
}
