// Stand-in for Javax.Net.Ssl (Mono.Android): SSL contexts, socket factories, trust and key managers and hostname verification; certificate checks are done with .NET's X.509 chain.
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using X509Certificate = Java.Security.Cert.X509Certificate;
using Android.Runtime;
using Java.Security;
using Java.Security.Cert;

namespace Javax.Net.Ssl
{
    public partial interface IKeyManager : IJavaObject
    {
    }

    public partial interface ITrustManager : IJavaObject
    {
    }

    public partial interface IX509TrustManager : ITrustManager
    {
        void CheckClientTrusted(X509Certificate[] chain, string authType);

        void CheckServerTrusted(X509Certificate[] chain, string authType);

        X509Certificate[] GetAcceptedIssuers();
    }

    public partial interface IX509KeyManager : IKeyManager
    {
    }

    public partial interface ISSLSession : IJavaObject
    {
        IPrincipal PeerPrincipal { get; }
    }

    public partial interface IHostnameVerifier : IJavaObject
    {
        bool Verify(string hostname, ISSLSession session);
    }

    public abstract partial class X509ExtendedKeyManager : Java.Lang.Object, IX509KeyManager
    {
        protected X509ExtendedKeyManager()
        {
        }

        public abstract string ChooseClientAlias(string[] keyType, IPrincipal[] issuers, Java.Net.Socket socket);

        public abstract string ChooseServerAlias(string keyType, IPrincipal[] issuers, Java.Net.Socket socket);

        public abstract X509Certificate[] GetCertificateChain(string alias);

        public abstract string[] GetClientAliases(string keyType, IPrincipal[] issuers);

        public abstract IPrivateKey GetPrivateKey(string alias);

        public abstract string[] GetServerAliases(string keyType, IPrincipal[] issuers);
    }

    public partial class SSLContext : Java.Lang.Object
    {
        private SSLContext(string protocol)
        {
            Protocol = protocol;
        }

        public string Protocol { get; }

        /// <summary>The key managers given to Init, or null for none.</summary>
        internal IKeyManager[] KeyManagers { get; private set; }

        /// <summary>The trust managers given to Init, or null for the system's.</summary>
        internal ITrustManager[] TrustManagers { get; private set; }

        public SSLSocketFactory SocketFactory => new ContextSocketFactory(this);

        public static SSLContext GetInstance(string protocol) => new SSLContext(protocol);

        public void Init(IKeyManager[] km, ITrustManager[] tm, SecureRandom random)
        {
            KeyManagers = km;
            TrustManagers = tm;
        }

        private sealed class ContextSocketFactory : SSLSocketFactory
        {
            private static readonly string[] Suites = { "TLS_AES_128_GCM_SHA256", "TLS_AES_256_GCM_SHA384", "TLS_ECDHE_RSA_WITH_AES_128_GCM_SHA256", "TLS_ECDHE_RSA_WITH_AES_256_GCM_SHA384" };

            private readonly SSLContext _context;

            public ContextSocketFactory(SSLContext context)
            {
                _context = context;
            }

            public override string[] GetDefaultCipherSuites() => Suites.ToArray();

            public override string[] GetSupportedCipherSuites() => Suites.ToArray();

            public override Java.Net.Socket CreateSocket() => new SSLSocket(_context, null, 0);

            public override Java.Net.Socket CreateSocket(string host, int port) => new SSLSocket(_context, host, port);

            public override Java.Net.Socket CreateSocket(string host, int port, Java.Net.InetAddress localHost, int localPort) => new SSLSocket(_context, host, port);

            public override Java.Net.Socket CreateSocket(Java.Net.InetAddress host, int port) => new SSLSocket(_context, host.Address.ToString(), port);

            public override Java.Net.Socket CreateSocket(Java.Net.InetAddress address, int port, Java.Net.InetAddress localAddress, int localPort) => new SSLSocket(_context, address.Address.ToString(), port);

            public override Java.Net.Socket CreateSocket(Java.Net.Socket s, string host, int port, bool autoClose) => new SSLSocket(_context, host, port);
        }
    }

    public abstract partial class SSLSocketFactory : Java.Lang.Object
    {
        protected SSLSocketFactory()
        {
        }

        protected SSLSocketFactory(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract string[] GetDefaultCipherSuites();

        public abstract string[] GetSupportedCipherSuites();

        public virtual Java.Net.Socket CreateSocket() => throw new Java.Net.SocketException("Unconnected sockets not implemented");

        public abstract Java.Net.Socket CreateSocket(string host, int port);

        public abstract Java.Net.Socket CreateSocket(string host, int port, Java.Net.InetAddress localHost, int localPort);

        public abstract Java.Net.Socket CreateSocket(Java.Net.InetAddress host, int port);

        public abstract Java.Net.Socket CreateSocket(Java.Net.InetAddress address, int port, Java.Net.InetAddress localAddress, int localPort);

        public abstract Java.Net.Socket CreateSocket(Java.Net.Socket s, string host, int port, bool autoClose);
    }

    public partial class SSLSocket : Java.Net.Socket
    {
        private static readonly string[] Supported = { "TLSv1", "TLSv1.1", "TLSv1.2", "TLSv1.3" };

        private string[] _enabled = { "TLSv1.2", "TLSv1.3" };

        internal SSLSocket(SSLContext context, string host, int port) : base(host, port)
        {
            Context = context;
        }

        internal SSLContext Context { get; }

        public virtual string[] GetSupportedProtocols() => Supported.ToArray();

        public virtual void SetEnabledProtocols(string[] protocols)
        {
            if (protocols.Any(p => !Supported.Contains(p)))
            {
                throw new Java.Lang.Exception("Protocol not supported");
            }

            _enabled = protocols.ToArray();
        }
    }

    public partial class HttpsURLConnection : Java.Net.HttpURLConnection
    {
        internal HttpsURLConnection(Uri url)
        {
            Url = url;
        }

        protected HttpsURLConnection(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal Uri Url { get; }

        /// <summary>Accepts a session whose peer certificate is issued for the host name.</summary>
        public static IHostnameVerifier DefaultHostnameVerifier { get; set; } = new CertificateHostnameVerifier();

        private sealed class CertificateHostnameVerifier : Java.Lang.Object, IHostnameVerifier
        {
            public bool Verify(string hostname, ISSLSession session) =>
                session is PeerSession peer && peer.Certificate.MatchesHostname(hostname);
        }
    }

    /// <summary>The session of a TLS connection, as the handshake left it: the server's certificate.</summary>
    internal sealed class PeerSession : Java.Lang.Object, ISSLSession
    {
        public PeerSession(X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        public X509Certificate2 Certificate { get; }

        public IPrincipal PeerPrincipal => new Javax.Security.Auth.X500.X500Principal(Certificate.SubjectName);
    }

    public partial class TrustManagerFactory : Java.Lang.Object
    {
        private bool _initialised;

        private TrustManagerFactory(string algorithm)
        {
            Algorithm = algorithm;
        }

        public static string DefaultAlgorithm => "PKIX";

        public string Algorithm { get; }

        public static TrustManagerFactory GetInstance(string algorithm) => new TrustManagerFactory(algorithm);

        /// <summary>With a null key store the factory trusts the system's root certificates.</summary>
        public void Init(KeyStore ks) => _initialised = true;

        public ITrustManager[] GetTrustManagers() =>
            _initialised ? new ITrustManager[] { new SystemTrustManager() } : throw new Java.Lang.Exception("TrustManagerFactoryImpl is not initialized");

        private sealed class SystemTrustManager : Java.Lang.Object, IX509TrustManager
        {
            public void CheckClientTrusted(X509Certificate[] chain, string authType) => Check(chain);

            public void CheckServerTrusted(X509Certificate[] chain, string authType) => Check(chain);

            public X509Certificate[] GetAcceptedIssuers() => new X509Certificate[0];

            private static void Check(X509Certificate[] chain)
            {
                if (chain == null || chain.Length == 0)
                {
                    throw new CertificateException("empty certificate chain");
                }

                using var x509Chain = new X509Chain();
                x509Chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                foreach (var intermediate in chain.Skip(1))
                {
                    x509Chain.ChainPolicy.ExtraStore.Add(intermediate.Certificate);
                }

                if (!x509Chain.Build(chain[0].Certificate))
                {
                    throw new CertificateException("Trust anchor for certification path not found: " +
                        string.Join("; ", x509Chain.ChainStatus.Select(s => s.StatusInformation.Trim())));
                }
            }
        }
    }
}
