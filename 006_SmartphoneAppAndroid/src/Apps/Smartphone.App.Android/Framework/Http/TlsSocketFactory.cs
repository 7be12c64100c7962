/*
 * Wraps another SSL socket factory so that each socket it creates has its enabled protocols
 * narrowed to TLSv1.1 and TLSv1.2 where the socket supports them. Each CreateSocket overload
 * delegates to the inner factory and passes the result through EnableTlsVersions. The cipher suite
 * queries pass through unchanged.
 */
using Android.Util;
using Java.Net;
using Javax.Net.Ssl;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Android;

namespace Smartphone.App.Android.Framework.Http
{
    public class TlsSocketFactory : SSLSocketFactory
    {
        /// <summary>
        /// The factory that actually creates and connects sockets; it is set once in the
        /// constructor.
        /// </summary>
        private readonly SSLSocketFactory _inner;

        public TlsSocketFactory(SSLSocketFactory inner)
        {
            _inner = inner;
        }
        
        public override string[] GetDefaultCipherSuites()
        {
            return _inner.GetDefaultCipherSuites();
        }

        public override string[] GetSupportedCipherSuites()
        {
            return _inner.GetSupportedCipherSuites();
        }

        public override Java.Net.Socket CreateSocket()
        {
            return EnableTlsVersions(_inner.CreateSocket());
        }

        public override Java.Net.Socket CreateSocket(string host, int port)
        {
            return EnableTlsVersions(_inner.CreateSocket(host, port));
        }

        public override Java.Net.Socket CreateSocket(string host, int port, InetAddress localHost, int localPort)
        {
            return EnableTlsVersions(_inner.CreateSocket(host, port, localHost, localPort));
        }

        public override Java.Net.Socket CreateSocket(InetAddress host, int port)
        {
            return EnableTlsVersions(_inner.CreateSocket(host, port));
        }

        public override Java.Net.Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort)
        {
            return EnableTlsVersions(_inner.CreateSocket(address, port, localAddress, localPort));
        }

        public override Java.Net.Socket CreateSocket(Java.Net.Socket s, string host, int port, bool autoClose)
        {
            return EnableTlsVersions(_inner.CreateSocket(s, host, port, autoClose));
        }

        /// <summary>
        /// Forcefully enable the best TLS ciphers for the given socket.
        /// (As Android defaults to old ciphers even on ridiculously recent versions like Nougat)
        /// </summary>
        /// <returns>The TLS versions.</returns>
        /// <param name="socket">Socket.</param>
        public static Socket EnableTlsVersions(Socket socket)
        {          
            // Enforce using TLS 1.1 and 1.2 (v1.0 is another supported alternative)     
            var sslSocket = socket as SSLSocket;

            // Sockets that aren't SSLSocket instances come back untouched. The same socket object
            // is always returned, changed in place.
            if (sslSocket != null)
            {
                var enabledProtocols = new List<string>();

                var supportedProtocols = sslSocket.GetSupportedProtocols();

                foreach (var protocol in supportedProtocols)
                {
                    // Only the exact names TLSv1.1 and TLSv1.2 are kept; any other supported name,
                    // such as TLSv1 or TLSv1.3, stays out of the enabled set. For example,
                    // supported {SSLv3, TLSv1, TLSv1.1, TLSv1.2} gives enabled {TLSv1.1, TLSv1.2}.
                    switch (protocol)
                    {
                        case "TLSv1.1":
                        case "TLSv1.2":
                            enabledProtocols.Add(protocol);
                            break;
                        default:
                            break;
                    }
                }

                // Setting an empty array would leave no protocol enabled. So when neither version
                // is supported, the socket keeps its current enabled protocols, and a debug
                // warning listing the supported names is logged.
                if (enabledProtocols.Count > 0)
                {
                    sslSocket.SetEnabledProtocols(enabledProtocols.ToArray());                
                }
                else
                {
                    Log.Debug("fluid.mobilestar.brirero-auth", "Warning could not find desired TLS protocols. Supported = " + string.Join(",", supportedProtocols));
                }         
            }       

            return socket;
        }
    }
}
