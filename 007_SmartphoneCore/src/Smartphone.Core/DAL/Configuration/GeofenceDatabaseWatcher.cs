using System;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Geofencing;

namespace Smartphone.Core.DAL
{
    /// <summary>
    /// Watches an entity whose objects define geofences: when an object is saved or removed, the geofence it
    /// defines is passed to <see cref="ChangeDelegate"/> so that the monitored geofences stay up to date.
    /// </summary>
    public class GeofenceDatabaseWatcher : IGeofenceDatabaseWatcher
    {
        public ICondition MatchCondition { get; set; }

        public GeofenceLoadInfo LoadInfo { get; set; }

        public Action<GeofenceChangeType, JToken> ChangeDelegate { get; set; }

        public void ProcessChange(WatchChangeType type, JToken entity, EvaluationContext context)
        {
            var source = entity as JObject;
            if (source == null || LoadInfo == null || ChangeDelegate == null)
            {
                return;
            }

            var geofence = source.GetGeofence(LoadInfo, context);
            if (geofence == null)
            {
                return;
            }

            // an object that no longer matches the condition no longer defines a monitored geofence
            var matches = MatchCondition == null || context.Evaluate(MatchCondition, source);
            var change = type != WatchChangeType.Remove && matches ? GeofenceChangeType.Insert : GeofenceChangeType.Remove;

            ChangeDelegate(change, JObject.FromObject(geofence));
        }
    }
}
