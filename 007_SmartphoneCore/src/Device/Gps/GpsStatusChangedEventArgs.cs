/*
 * Event data carrying a GpsStatus, set through the constructor or the Status property.
 */
using System;

namespace Smartphone.Core.Device.Gps
{
	public class GpsStatusChangedEventArgs : EventArgs
	{
        public GpsStatusChangedEventArgs() { }

	    public GpsStatusChangedEventArgs(GpsStatus status)
	    {
	        Status = status;
	    }

        public GpsStatus Status { get; set; }
	}
}
