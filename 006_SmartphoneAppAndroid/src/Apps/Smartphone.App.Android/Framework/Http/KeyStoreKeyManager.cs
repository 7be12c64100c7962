using Android.Content;
using Android.Security;
using Java.Net;
using Java.Security;
using Java.Security.Cert;
using Javax.Net.Ssl;
using System.Linq;

namespace Smartphone.App.Android.Framework.Http
{
    /// <summary>
    /// Bound to a single KeyChain alias: it offers the same certificate and key whatever key type
    /// or issuers the server requests.
    /// </summary>
    public class KeyStoreKeyManager : X509ExtendedKeyManager
    {
        /// <summary>
        /// Initialises the key manager from the specified client certificate alias
        /// </summary>
        /// <param name="alias"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static KeyStoreKeyManager FromAlias(string alias, Context context)
        {
            // KeyChain lookups can block, so FromAlias must not run on the UI thread.
            try
            {
                var certChain  = KeyChain.GetCertificateChain(context, alias);
                var privateKey = KeyChain.GetPrivateKey(context, alias);

                // Either value can come back null, for example when the alias doesn't exist or
                // access hasn't been granted.
                if (certChain == null || privateKey == null)
                    throw new CertificateException("Can't access certificate from keystore");

                return new KeyStoreKeyManager(alias, privateKey, certChain);
            }
            catch (KeyChainException e)
            {
                // KeyChain failures and interruption are both rethrown as CertificateException, so
                // callers handle a single exception type.
                throw new CertificateException(e);
            }
            catch (Java.Lang.InterruptedException e)
            {
                throw new CertificateException(e);
            }
        }

        private readonly string                 _alias;
        private readonly IPrivateKey            _privateKey;
        private readonly X509Certificate[]      _certChain;

        private KeyStoreKeyManager(string alias, IPrivateKey privateKey, X509Certificate[] certChain)
        {
            _certChain = certChain;
            _privateKey = privateKey;
            _alias = alias;
        }

        /// <summary>
        /// Called when the server our client is talking to requests a client certificate.
        /// We always want to tell them about our client certificate.
        /// </summary>
        public override string ChooseClientAlias(string[] keyType, IPrincipal[] issuers, Socket socket)
        {
            // The key types and issuers are ignored, so this certificate is offered even when the
            // server lists other issuers.
            return _alias;
        }

        /// <summary>
        /// Returns the certificate and chain of certificates leading up to our client certificate
        /// </summary>
        /// <param name="alias"></param>
        /// <returns></returns>
        public override X509Certificate[] GetCertificateChain(string alias)
        {
            // The alias argument is ignored; this is always the chain captured at construction.
            return _certChain;
        }

        /// <summary>
        /// Returns our client private key
        /// </summary>
        public override IPrivateKey GetPrivateKey(string alias)
        {
            return _privateKey;
        }

        public override string ChooseServerAlias(string keyType, IPrincipal[] issuers, Socket socket)
        {
            // The server-side members return null because this manager only supplies a client
            // identity.
            return null;
        }

        public override string[] GetClientAliases(string keyType, IPrincipal[] issuers)
        {
            return null;
        }

        public override string[] GetServerAliases(string keyType, IPrincipal[] issuers)
        {
            return null;
        }
    }
}
