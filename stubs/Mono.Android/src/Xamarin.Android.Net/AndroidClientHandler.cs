// Stand-in for Xamarin.Android.Net.AndroidClientHandler (Mono.Android): an HttpClientHandler whose TLS checks go through the SSL socket factory and hostname verifier that subclasses supply.
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Javax.Net.Ssl;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        public AndroidClientHandler()
        {
            ServerCertificateCustomValidationCallback = ValidateServerCertificate;
        }

        /// <summary>The factory for the connection's TLS sockets; null uses the system's.</summary>
        protected virtual SSLSocketFactory ConfigureCustomSSLSocketFactory(HttpsURLConnection connection) => null;

        /// <summary>The verifier consulted when the certificate is not issued for the host; null rejects such a certificate.</summary>
        protected virtual IHostnameVerifier GetSSLHostnameVerifier(HttpsURLConnection connection) => null;

        private bool ValidateServerCertificate(HttpRequestMessage request, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (certificate == null)
            {
                return false;
            }

            var uri = request.RequestUri;
            var connection = new HttpsURLConnection(uri);
            var socket = ConfigureCustomSSLSocketFactory(connection)?.CreateSocket(uri.Host, uri.Port) as SSLSocket;
            var trustManagers = socket?.Context.TrustManagers?.OfType<IX509TrustManager>().ToArray();

            bool trusted;
            if (trustManagers == null || trustManagers.Length == 0)
            {
                trusted = (errors & ~SslPolicyErrors.RemoteCertificateNameMismatch) == SslPolicyErrors.None;
            }
            else
            {
                var javaChain = (chain != null && chain.ChainElements.Count > 0
                        ? chain.ChainElements.Cast<X509ChainElement>().Select(e => e.Certificate)
                        : new[] { certificate })
                    .Select(c => new Java.Security.Cert.X509Certificate(c))
                    .ToArray();
                try
                {
                    foreach (var manager in trustManagers)
                    {
                        manager.CheckServerTrusted(javaChain, certificate.PublicKey.Oid.FriendlyName ?? "RSA");
                    }

                    trusted = true;
                }
                catch (Java.Security.Cert.CertificateException)
                {
                    trusted = false;
                }
            }

            if (!trusted)
            {
                return false;
            }

            if ((errors & SslPolicyErrors.RemoteCertificateNameMismatch) == 0)
            {
                return true;
            }

            var verifier = GetSSLHostnameVerifier(connection);
            return verifier != null && verifier.Verify(uri.Host, new PeerSession(certificate));
        }
    }
}
