// Stand-in for Javax.Crypto.ISecretKey (Mono.Android): a symmetric key.
namespace Javax.Crypto
{
    public partial interface ISecretKey : Java.Security.IKey
    {
    }
}
