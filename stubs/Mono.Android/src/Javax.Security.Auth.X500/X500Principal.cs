// Stand-in for Javax.Security.Auth.X500.X500Principal (Mono.Android): an X.500 distinguished name over .NET's.
using System;

namespace Javax.Security.Auth.X500
{
    public sealed partial class X500Principal : Java.Lang.Object, Java.Security.IPrincipal
    {
        public const string Canonical = "CANONICAL";

        private readonly System.Security.Cryptography.X509Certificates.X500DistinguishedName _name;

        internal X500Principal(System.Security.Cryptography.X509Certificates.X500DistinguishedName name)
        {
            _name = name;
        }

        /// <summary>RFC 2253 form ("CN=a,O=b"); the canonical form is the same in lower case.</summary>
        public string GetName(string format)
        {
            var rfc2253 = string.Join(",", _name.Decode(System.Security.Cryptography.X509Certificates.X500DistinguishedNameFlags.UseCommas | System.Security.Cryptography.X509Certificates.X500DistinguishedNameFlags.Reversed)
                .Split(new[] { ", " }, StringSplitOptions.None));
            return string.Equals(format, Canonical, StringComparison.OrdinalIgnoreCase) ? rfc2253.ToLowerInvariant() : rfc2253;
        }
    }
}
