/*
 * Event data carrying the reported GpsPosition.
 */
using Smartphone.Core.Business.DataObjects;
using System;

namespace Smartphone.Core.Device.Gps
{
	public class PositionChangedEventArgs : EventArgs
	{
		public GpsPosition Position { get; set; }
	}
}
