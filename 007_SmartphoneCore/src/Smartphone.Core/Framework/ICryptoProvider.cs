/*
 * Generates salts and derives string keys from a password plus salt.
 */
namespace Smartphone.Core.Framework
{
    public interface ICryptoProvider
    {
        string DeriveKey(string password, string salt);
        string GenerateSalt();
    }
}
