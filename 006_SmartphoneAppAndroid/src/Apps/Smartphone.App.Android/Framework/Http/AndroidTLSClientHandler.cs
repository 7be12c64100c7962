/*
 * Makes every HTTPS connection of this handler share two lazily created objects: one TLS socket
 * factory from a default-initialised context, wrapped in TlsSocketFactory, and one
 * HostNameVerifier.
 */
using Javax.Net.Ssl;
using Java.Security;
using System;
using Xamarin.Android.Net;

namespace Smartphone.App.Android.Framework.Http
{
    public class AndroidTLSClientHandler : AndroidClientHandler
    {
        private Lazy<SSLSocketFactory> _socketFactory = new Lazy<SSLSocketFactory>(() => 
        {
            var context = SSLContext.GetInstance("TLS");

            // Null key managers, trust managers and random source make the context use the
            // platform defaults.
            context.Init(null, null, null);

            return new TlsSocketFactory(context.SocketFactory);
        });

        private Lazy<IHostnameVerifier> _hostName = new Lazy<IHostnameVerifier>(() =>
        {
            return new HostNameVerifier();
        });
        protected override SSLSocketFactory ConfigureCustomSSLSocketFactory (Javax.Net.Ssl.HttpsURLConnection connection)
        {
            return _socketFactory.Value;
        }

        protected override IHostnameVerifier GetSSLHostnameVerifier(Javax.Net.Ssl.HttpsURLConnection connection)
        {
            return _hostName.Value;
        }
    }
}
