/*
 * Drives position tracking from events: after the base Start obtains the position service, each
 * PositionChanged event with a non-null position goes to UpdatePosition, and Stop unsubscribes
 * before the base Stop clears the service.
 */
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Device.Gps
{
	public class EventDrivenGpsTrackingManager : GpsTrackingManager
	{
		public override void Start(GpsSettings settings)
		{
			base.Start(settings);

			if (_positionService != null)
			{
				_positionService.PositionChanged += OnPositionChanged;
			}
		}

		public override void Stop()
		{
			if (_positionService != null)
			{
				_positionService.PositionChanged -= OnPositionChanged;
			}

			base.Stop();
		}

		private void OnPositionChanged(PositionChangedEventArgs args)
		{
			if (args.Position != null)
			{
				UpdatePosition(args.Position);
			}
		}
	}
}
