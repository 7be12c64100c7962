using Smartphone.Core.Business.DataObjects;
using System;
using Smartphone.Core.Device.Annunciators;

namespace Smartphone.Core.Device.Gps
{
	public class PositionChangedEventArgs : EventArgs
	{
		public GpsPosition Position { get; set; }
	}
}
