// Stand-in for Android.Net connectivity (Mono.Android): ConnectivityManager, NetworkInfo and the proxy setting, in the state the host runner gives the device.
using System;
using Android.Runtime;

namespace Android.Net
{
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
        MobileDun = 4,
        MobileHipri = 5,
        Wimax = 6,
    }

    public partial class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        private static NetworkInfo _active = new NetworkInfo(ConnectivityType.Wifi);
        private static ProxyInfo _proxy;

        internal ConnectivityManager()
        {
        }

        protected ConnectivityManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The device's connectivity service, for Context.GetSystemService(ConnectivityService).</summary>
        internal static ConnectivityManager Default { get; } = new ConnectivityManager();

        /// <summary>Host input: the network the device is on, or none (null). The runner then broadcasts ConnectivityAction.</summary>
        public static void SetActiveNetwork(ConnectivityType? type) => _active = type.HasValue ? new NetworkInfo(type.Value) : null;

        /// <summary>Host input: the proxy of the current network, or none (null host). The runner then broadcasts Intent.ActionProxyChange.</summary>
        public static void SetDefaultProxy(string host, int port) => _proxy = host == null ? null : new ProxyInfo(host, port);

        public virtual NetworkInfo ActiveNetworkInfo => _active;

        public virtual ProxyInfo DefaultProxy => _proxy;
    }

    public partial class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType type)
        {
            Type = type;
        }

        public virtual ConnectivityType Type { get; }

        public virtual bool IsConnected => true;

        public virtual bool IsConnectedOrConnecting => true;
    }

    public partial class ProxyInfo : Java.Lang.Object
    {
        internal ProxyInfo(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public virtual string Host { get; }

        public virtual int Port { get; }
    }
}
