/*
 * Accepts a TLS peer when the platform's default host name check passes. Otherwise it accepts only
 * when the peer's subject common name is an IP address equal to the requested host name.
 */
using Android.Util;
using Smartphone.Core.Framework;
using System;
using System.Linq;
using System.Net;

namespace Smartphone.App.Android.Framework.Http
{
    public class HostNameVerifier : Java.Lang.Object, Javax.Net.Ssl.IHostnameVerifier
    {
        public bool Verify(string hostname, Javax.Net.Ssl.ISSLSession session)
        {
            if (Javax.Net.Ssl.HttpsURLConnection.DefaultHostnameVerifier.Verify(hostname, session))
                return true;

            var principle = session.PeerPrincipal as Javax.Security.Auth.X500.X500Principal;
            if (principle != null)
            {
                var principleCn = principle.GetName("CANONICAL")
                                           .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                           .FirstOrDefault(cn => cn.StartsWith("cn=", StringComparison.InvariantCultureIgnoreCase));
               

                if (!string.IsNullOrEmpty(principleCn) && principleCn.Length > "cn=".Length)
                {
                    principleCn = principleCn.Substring("cn=".Length);
                    IPAddress address;

                    // A common name that isn't an IP address, such as a DNS name, falls through to
                    // false.
                    if (IPAddress.TryParse(principleCn, out address))
                        return string.Equals(hostname, principleCn, StringComparison.CurrentCultureIgnoreCase);

                }
            }

            return false;
        }
    }
}
