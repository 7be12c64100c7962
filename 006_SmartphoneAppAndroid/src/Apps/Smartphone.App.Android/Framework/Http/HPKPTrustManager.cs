using Android.OS;
using Android.Runtime;
using Android.Util;
using Javax.Net.Ssl;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Framework;
using System;
using System.Linq;
using System.Text;

namespace Smartphone.App.Android.Framework.Http
{
    /// <summary>
    /// Combines the platform chain check with a certificate thumbprint. The environment decides
    /// from both whether the server certificate is accepted.
    /// </summary>
    public class HPKPTrustManager : Java.Lang.Object, Javax.Net.Ssl.IX509TrustManager
    {
        private readonly Javax.Net.Ssl.TrustManagerFactory _inner;
        private readonly Uri _environmentBaseUri;

        public HPKPTrustManager(Core.SAL.Environment environment)
        {
            _inner = Javax.Net.Ssl.TrustManagerFactory.GetInstance(Javax.Net.Ssl.TrustManagerFactory.DefaultAlgorithm);

            // This is to make it use the KeyStore.
            _inner.Init((Java.Security.KeyStore)null);
            // Without a base URL, _environmentBaseUri stays null, and every CheckServerTrusted
            // call throws, rejecting every server.
            if (environment?.BaseUrl != null)
            {
                _environmentBaseUri = new Uri(environment.BaseUrl);
                LogAuthMessage("Initialising trust factory for uri: " + environment.BaseUrl);
                var certList = string.Join(",", environment.PinnedCertificates ?? new string[] { });
                LogAuthMessage($"Found environment {environment.BaseUrl}. ChainMustBeValid: {environment.CertChainMustBeValid}, PinnedCerts: {certList}");
            }
        }

        public void CheckClientTrusted(Java.Security.Cert.X509Certificate[] chain, string authType)
        {
        }

        public void CheckServerTrusted(Java.Security.Cert.X509Certificate[] chain, string authType)
        {
            LogAuthMessage("In certificate validation callback");

            // The environment is looked up on each handshake rather than kept from the
            // constructor. A null registry result also ends in the exception below.
            var environment = _environmentBaseUri == null
                ? null
                : ServiceRegistry.RequestService<IConfigurationManager>()?.FindEnvironment(_environmentBaseUri);

            if (environment == null)
                throw new Java.Security.Cert.CertificateException($"Unable to find environment {_environmentBaseUri}.");

            // chain[0] is the server's own certificate; the thumbprint is taken from it alone.
            var certificate = chain[0];
            var chainIsValid = true;

            // Here we are doing a check with the default trust manager. This is mostly to determine if the Cert Chain is Valid.
            try
            {
                // Loop through the inner trust managers
                var innertrustManagers = _inner.GetTrustManagers();
                // Every default trust manager must accept the chain. The first rejection ends the
                // loop and only marks the chain invalid, because the environment decides whether
                // an invalid chain is still acceptable.
                foreach (var innerManager in innertrustManagers)
                {
                    // Get a reference to the IX509TrustManager
                    var innerX509Manager = innerManager.JavaCast<Javax.Net.Ssl.IX509TrustManager>();

                    // Check the validity of of the certificate with the default trust manager
                    innerX509Manager.CheckServerTrusted(chain, authType);
                }
                
            }
            catch (Java.Security.Cert.CertificateException)
            {
                // We are going to validate the cert chain validity with the environment later, so for now we only care about the exception.
                chainIsValid = false;
            }

            // Here we are calculating the thumbprint of the actual server certificate.
            var md = Java.Security.MessageDigest.GetInstance("SHA-1");
            // The thumbprint covers the DER encoding of the whole certificate, not just its public
            // key.
            byte[] der = certificate.GetEncoded();
            md.Update(der);

            var digest = md.Digest();
            var hexString = new StringBuilder(digest.Length * 2);
            // Lowercase hex with no separators, so a 20-byte digest becomes 40 characters; byte
            // 0x0A becomes "0a".
            foreach (byte b in digest)
                hexString.AppendFormat("{0:x2}", b);

            string calculatedThumb = hexString.ToString();
            LogAuthMessage($"Environment is validating certificate ({calculatedThumb}) against pinned certificate list and cert chain rules (Cert Chain Valid = {chainIsValid})");

            // Now that we have determined the cert chain validity and have calculated the thumbprint for our cert, ask the environment if it is valid.
            if (!environment.IsCertificateValid(chainIsValid, calculatedThumb))
                throw new Java.Security.Cert.CertificateException();
             
        }

        public Java.Security.Cert.X509Certificate[] GetAcceptedIssuers()
        {
            return null;
        }

        private void LogAuthMessage (string message)
        {
            // Same tag as the TLS protocol warning in TlsSocketFactory, so both show under one
            // logcat filter.
            Log.Debug("fluid.mobilestar.brirero-auth", message);
        }
    }
}
