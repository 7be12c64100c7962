/*
 * Picks, from a JSON array in the context, the item whose geofence lies nearest the device's
 * current GPS position, and stores that item in the bag. Each item's latitude, longitude and
 * radius are read through the configured loaders and turned into a Geofence. Its distance from the
 * current position is then compared with the best distance so far.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Geofencing;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
    public class FindClosestGeofenceHandler : DynamicFormActionHandler
    {
        public string ListPropertyName { get; set; }
        public GeofenceLoadInfo LoadInfo { get; set; }
        public double? MinDistance { get; set; }
        public string ResultProperty { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            double? nShortest = null;
            JToken jsonShortest = null;
            var list = context.GetProperty(ListPropertyName, ContextSource) as JArray;
            if (list != null)
            {
                foreach (JToken jsonItem in list)
                {
                    // Makes the item the context's current item while its loaders run; the scope
                    // ends before the next item.
                    using (context.WithCurrentItem(jsonItem))
                    {
                        var latitude = LoadInfo.LatitudeLoader.GetDoubleValue(jsonItem, context, ContextSource);
                        var longitude = LoadInfo.LongitudeLoader.GetDoubleValue(jsonItem, context, ContextSource);
                        var radius = LoadInfo.RadiusLoader.GetDoubleValue(jsonItem, context, ContextSource);
                        // GetDoubleValue returns 0 for missing or unparsable values, so an item
                        // with any zero coordinate or a zero radius is skipped.
                        if (latitude != 0 && longitude != 0 && radius != 0)
                        {
                            var geofence = new Geofence {Latitude = latitude, Longitude = longitude, Radius = radius};
                            var gps = ServiceRegistry.RequestService<IGpsPositionService>();
                            if (gps?.Position != null)
                            {
                                var nDist = geofence.GetDistance(gps.Position);
                                // The <= comparison means that on equal distances the later item
                                // wins, and MinDistance acts as an upper bound. Example: distances
                                // 300, 120 and 120 with MinDistance 200 select the third item.
                                if (nDist != null && (nShortest == null || nDist <= nShortest))
                                {
                                    if (MinDistance == null || nDist <= MinDistance)
                                    {
                                        nShortest = nDist;
                                        jsonShortest = jsonItem;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // When no item qualified, the result property is left as it was.
            if (jsonShortest != null)
            {
                if (!string.IsNullOrEmpty(ResultProperty))
                    context.UpdateBag(UpdateSource, ResultProperty, jsonShortest);
            }
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
