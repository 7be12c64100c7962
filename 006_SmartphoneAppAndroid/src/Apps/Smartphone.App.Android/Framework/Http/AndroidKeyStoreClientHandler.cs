/*
 * Gives HTTPS connections a TLS socket factory built from a supplied trust manager and, when one
 * is given, a client key manager. The server is then checked by that trust manager, and a client
 * certificate can be presented. The factory is created on the first connection and reused after
 * that. Its sockets pass through TlsSocketFactory, and host name checks stay with the base
 * handler.
 */
using Javax.Net.Ssl;
using System;
using System.Security.Cryptography.X509Certificates;
using Xamarin.Android;

namespace Smartphone.App.Android.Framework.Http
{
    public class AndroidKeyStoreClientHandler : AndroidTLSClientHandler
    {
        private readonly IKeyManager _keyStore;
        private readonly ITrustManager _trustManager;

        private Lazy<SSLSocketFactory> _socketFactory;

        public AndroidKeyStoreClientHandler(IKeyManager keyStore, ITrustManager trustManager)
        {
            _keyStore     = keyStore;
            _trustManager = trustManager;

            _socketFactory = new Lazy<SSLSocketFactory> (CreateSocketFactory);
        }

        public AndroidKeyStoreClientHandler(ITrustManager trustManager)
        {
            _trustManager = trustManager;

            _socketFactory = new Lazy<SSLSocketFactory>(CreateSocketFactory);
        }

        protected override SSLSocketFactory ConfigureCustomSSLSocketFactory(Javax.Net.Ssl.HttpsURLConnection connection)
        {
            return _socketFactory.Value;
        }

        private SSLSocketFactory CreateSocketFactory ()
        {
            var context = SSLContext.GetInstance("TLS");

            // Null arrays make SSLContext.Init use its default managers, so a missing key or trust
            // manager falls back to the platform ones.
            IKeyManager[] keyManagers = null;
            if (_keyStore != null)
                keyManagers = new IKeyManager[] {_keyStore};
           
            ITrustManager[] trustManagers = null;
            if (_trustManager != null)
                trustManagers = new ITrustManager[] { _trustManager };

            context.Init(keyManagers, trustManagers, null);

            return new TlsSocketFactory(context.SocketFactory);      
        }
    }
}
