/*
 * Network contract with a ConnectionChanged event, a bool IsConnected and a richer NetworkStatus
 * query.
 */
using System;

namespace Smartphone.Core.Framework
{
    public interface INetworkInfo
    {
        event EventHandler<NetworkChangeEventArgs> ConnectionChanged;

        bool IsConnected { get; }

        NetworkStatus InternetConnectionStatus();
    }

    public enum NetworkStatus
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaWiFiNetwork,
        ReachableViaOther,
        ReachableByPhone,
        /// <summary>
        /// ReachableByWan and ReachableByLan are aliases that share the values of the carrier-data
        /// and WiFi members, so they compare equal to them.
        /// </summary>
        ReachableByWan = ReachableViaCarrierDataNetwork,
        ReachableByLan = ReachableViaWiFiNetwork
    }

}
