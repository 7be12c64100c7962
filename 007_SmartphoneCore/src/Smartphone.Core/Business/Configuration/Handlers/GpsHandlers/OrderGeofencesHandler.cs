/*
 * Builds a list of the items of a JSON array whose geofence lies within MinDistance of the current
 * GPS position, sorted nearest first, and stores it in the bag. Each accepted item gets its
 * distance written into it under DistanceProperty, and that stored value is the sort key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Geofencing;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
	public class OrderGeofencesHandler : DynamicFormActionHandler
	{
		public string ListPropertyName { get; set; }
		public GeofenceLoadInfo LoadInfo { get; set; }
		public double? MinDistance { get; set; }
		public string ResultProperty { get; set; }
		public string DistanceProperty { get; set; }

		public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			double? nShortest = null;
			List<JToken> ordered = new List<JToken>();
			var list = context.GetProperty(ListPropertyName) as JArray;
			if (list != null)
			{
				foreach (JToken jsonItem in list)
				{
					var selItem = new JObjectConditionValueSelector(jsonItem);
					var latitude = LoadInfo.LatitudeLoader.GetDoubleValue(jsonItem, context, EvaluationContextSource.CurrentToken);
					var longitude = LoadInfo.LongitudeLoader.GetDoubleValue(jsonItem, context, EvaluationContextSource.CurrentToken);
					var radius = LoadInfo.RadiusLoader.GetDoubleValue(jsonItem, context, EvaluationContextSource.CurrentToken);
					// Items with a zero latitude, longitude or radius are left out; GetDoubleValue
					// also returns 0 for unreadable values.
					if (latitude != 0 && longitude != 0 && radius != 0)
					{
						var geofence = new Geofence {Latitude = latitude, Longitude = longitude, Radius = radius};
						var gps = ServiceRegistry.RequestService<IGpsPositionService>();
						if (gps?.Position != null)
						{
							var nDist = geofence.GetDistance(gps.Position);
							if (nDist != null)
							{
								if (MinDistance == null || nDist <= MinDistance)
								{
									nShortest = nDist;
									// The distance is written into the original item and truncated
									// to an int, so 1234.9 becomes 1234. The items in the source
									// array are changed as well.
									jsonItem[DistanceProperty] = (int) nShortest;
									ordered.Add(jsonItem);
								}
							}
						}
					}
				}
			}

			// Nothing is stored when no item qualified or no ResultProperty is set.
			if (ordered.Any() && !string.IsNullOrEmpty(ResultProperty))
			{
				// OrderBy is stable, so items with the same truncated distance keep their input
				// order. For example, distances 50, 20 and 20 sort to 20, 20, 50, with the two 20s
				// in their original order.
				ordered = ordered.OrderBy(t => t.Value<double>(DistanceProperty)).ToList();
				var arr = new JArray(ordered.Cast<object>().ToArray());
				
				context.UpdateBag(UpdateSource, ResultProperty, arr);
			}
			return Task.FromResult(new HandlerResult(HandlerResults.Continue));
		}
	}
}
