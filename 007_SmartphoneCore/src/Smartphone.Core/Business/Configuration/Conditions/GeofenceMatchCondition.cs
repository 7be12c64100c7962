/*
 * Builds a geofence from the passed JSON object using GeofenceConverter and checks whether the
 * current GPS position lies inside it. A non-object value or a missing converter gives false. A
 * missing GPS service or position gives ReturnTrueIfNoGps.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Device.Geofencing;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class GeofenceMatchCondition : ConditionBase
	{
		public GeofenceLoadInfo GeofenceConverter { get; set; }

		public bool ReturnTrueIfNoGps { get; set; }

		public override bool Evaluate(Smartphone.Core.Business.DynamicForms.EvaluationContext context, object value)
		{
			JObject geofenceObject = value as JObject;

			if (geofenceObject == null || GeofenceConverter == null)
				return false;

			// The geofence is loaded before the position is read, so loading happens even when
			// there is no position.
			Geofence actualGeofence = GeofenceLoader.GetGeofence(geofenceObject, GeofenceConverter, context);

			IGpsPositionService gps = ServiceRegistry.RequestService<IGpsPositionService>();
			GpsPosition position = gps?.Position;

			if (position == null)
			{
				return ReturnTrueIfNoGps;
			}

			return GeofenceEvaluator.IsInside(position, actualGeofence);
		}
	}
}
