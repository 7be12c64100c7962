using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Geofencing;
using Newtonsoft.Json.Linq;

using System;

namespace Smartphone.Core.DAL
{
    /// <summary>
    /// Watches an entity whose records are geofences and reports each geofence that is added, changed or removed.
    /// </summary>
    public class GeofenceDatabaseWatcher : IGeofenceDatabaseWatcher
    {
        public ICondition MatchCondition { get; set; }

        public GeofenceLoadInfo LoadInfo { get; set; }

        public Action<GeofenceChangeType, JToken> ChangeDelegate { get; set; }

        public void ProcessChange(WatchChangeType type, JToken entity, EvaluationContext context)
        {
            if (ChangeDelegate == null || LoadInfo == null || !(entity is JObject record))
            {
                return;
            }

            var geofence = record.GetGeofence(LoadInfo, context);
            if (geofence == null)
            {
                return;
            }

            // A record that no longer matches the condition is no longer monitored
            var matches = MatchCondition == null || context.Evaluate(MatchCondition, record);
            var changeType = type != WatchChangeType.Remove && matches ? GeofenceChangeType.Insert : GeofenceChangeType.Remove;

            ChangeDelegate(changeType, JToken.FromObject(geofence));
        }
    }
}
