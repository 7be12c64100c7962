// Stand-in for Android.Security (Mono.Android): the system KeyChain of client certificates; the host device has none installed, so a chooser answers with no alias.
using Android.App;
using Android.Content;
using Android.Runtime;
using Java.Security;
using Java.Security.Cert;

namespace Android.Security
{
    public partial interface IKeyChainAliasCallback : IJavaObject
    {
        void Alias(string alias);
    }

    public sealed partial class KeyChain : Java.Lang.Object
    {
        public static void ChoosePrivateKeyAlias(Activity activity, IKeyChainAliasCallback response, string[] keyTypes, IPrincipal[] issuers, string host, int port, string alias) =>
            response.Alias(null);

        public static X509Certificate[] GetCertificateChain(Context context, string alias) => null;

        public static IPrivateKey GetPrivateKey(Context context, string alias) => null;
    }

    public partial class KeyChainException : Java.Lang.Exception
    {
        public KeyChainException(string detailMessage) : base(detailMessage)
        {
        }
    }
}
