/*
 * Creates a payment token string from card details, a test-mode flag and a public key.
 */
namespace Smartphone.Core.Framework
{
    public interface IPaymentProvider
    {
        string CreateToken(string cardDetails, bool testmode, string publicKey);
    }
}
