/*
 * Translates the active network of ConnectivityManager into a NetworkStatus. It also relays the
 * shared NetworkConnectionChanged event as ConnectionChanged, carrying the previous and latest
 * status. The last reported status is kept between events, starting from the status read at
 * construction.
 */
using System;
using Android.Content;
using Android.Net;
using Smartphone.App.Android.Business.Android.BroadcastReceivers;
using Smartphone.Core.Framework;
using ConnectivityManager = Android.Net.ConnectivityManager;

namespace Smartphone.App.Android.Business.Providers {
    public class NetworkInformation : INetworkInfo {
        private readonly ConnectivityManager _connectivityManager;
        /// <summary>
        /// Seeded in the constructor and replaced after every change notification.
        /// </summary>
        private NetworkStatus _previous;

        public NetworkInformation(Context instance) {
            this._connectivityManager =
                (ConnectivityManager)instance.GetSystemService(Context.ConnectivityService);

            NetworkConnectionChangedHandler.NetworkConnectionChanged += NetworkConnectionChangedHandler_NetworkConnectionChanged;
            _previous = InternetConnectionStatus();
        }

        /// <summary>
        /// Updates _previous even when nobody listens, so the next event still reports the correct
        /// earlier status. The original sender is passed on unchanged.
        /// </summary>
        private void NetworkConnectionChangedHandler_NetworkConnectionChanged(object sender, EventArgs e) {
            var latest = InternetConnectionStatus();
            if (ConnectionChanged != null) {
                ConnectionChanged(sender, new NetworkChangeEventArgs(_previous, latest));
            }

            _previous = latest;
        }

        public bool IsConnected => _connectivityManager?.ActiveNetworkInfo != null
                                   && _connectivityManager.ActiveNetworkInfo.IsConnected;

        public NetworkStatus InternetConnectionStatus() {
            return Convert(_connectivityManager.ActiveNetworkInfo);
        }

        public event EventHandler<NetworkChangeEventArgs> ConnectionChanged;
        /// <summary>
        /// A null network means NotReachable. For example, Wimax counts as LAN and MobileDun as
        /// phone, and any type not listed falls to NotReachable.
        /// </summary>
        private NetworkStatus Convert(NetworkInfo info) {
            if (info == null)
                return NetworkStatus.NotReachable;

            switch (info.Type) {
                case global::Android.Net.ConnectivityType.Mobile:
                case global::Android.Net.ConnectivityType.MobileHipri:
                    return NetworkStatus.ReachableByWan;

                case global::Android.Net.ConnectivityType.Wifi:
                case global::Android.Net.ConnectivityType.Wimax:
                    return NetworkStatus.ReachableByLan;

                case global::Android.Net.ConnectivityType.MobileDun:
                    return NetworkStatus.ReachableByPhone;

                default:
                    return NetworkStatus.NotReachable;
            }
        }
    }
}
