/*
 * Event data carrying the network status before and after a change; both values come from the
 * constructor and remain settable.
 */
using System;

namespace Smartphone.Core.Framework
{
    public class NetworkChangeEventArgs
        : EventArgs
    {
        public NetworkChangeEventArgs(NetworkStatus previous, NetworkStatus current)
        {
            PreviousNetworkStatus = previous;
            CurrentNetworkStatus = current;
        }

        public NetworkStatus PreviousNetworkStatus { get; set; }
        public NetworkStatus CurrentNetworkStatus { get; set; }
    }
}
