// Stand-in for Java.Net (Mono.Android): the address, socket and HTTP connection types named in socket-factory and binding signatures.
using System;
using Android.Runtime;

namespace Java.Net
{
    public partial class InetAddress : Java.Lang.Object
    {
        protected InetAddress(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal System.Net.IPAddress Address { get; }

        public override string ToString() => "/" + Address;
    }

    /// <summary>A client socket: where it is to connect, and to or from which local address.</summary>
    public partial class Socket : Java.Lang.Object
    {
        internal Socket(string host, int port)
        {
            Host = host;
            Port = port;
        }

        protected Socket(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal string Host { get; }

        internal int Port { get; }
    }

    [Register("java/net/HttpURLConnection", DoNotGenerateAcw = true)]

    public partial class HttpURLConnection : Java.Lang.Object
    {
        protected HttpURLConnection()
        {
        }

        protected HttpURLConnection(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Java.Net
{
    public partial class SocketException : Java.IO.IOException
    {
        public SocketException(string msg) : base(msg)
        {
        }
    }
}
