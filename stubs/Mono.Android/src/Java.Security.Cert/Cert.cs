// Stand-in for Java.Security.Cert (Mono.Android): certificate errors and X.509 certificates over .NET's.
using System;
using Android.Runtime;

namespace Java.Security.Cert
{
    public partial class CertificateException : GeneralSecurityException
    {
        public CertificateException()
        {
        }

        public CertificateException(string msg) : base(msg)
        {
        }

        public CertificateException(Java.Lang.Throwable cause) : base(cause)
        {
        }
    }

    public partial class X509Certificate : Java.Lang.Object
    {
        internal X509Certificate(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        protected X509Certificate(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate { get; }

        public virtual byte[] GetEncoded() => Certificate.RawData;
    }
}
