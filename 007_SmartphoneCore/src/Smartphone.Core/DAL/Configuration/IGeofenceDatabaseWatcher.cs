using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Device.Geofencing;
using Newtonsoft.Json.Linq;

using System;

namespace Smartphone.Core.DAL
{
    public interface IGeofenceDatabaseWatcher : IDatabaseWatcher
    {
        /// <summary>
        /// The condition a changed entity must match.
        /// </summary>
        ICondition MatchCondition { get; set; }

        /// <summary>
        /// The load information.
        /// </summary>
        GeofenceLoadInfo LoadInfo { get; set; }

        /// <summary>
        /// GeofenceChangeType has only Add and Remove, so a WatchChangeType.Update has to be mapped
        /// to one of them or dropped before this delegate is called.
        /// </summary>
        Action<GeofenceChangeType, JToken> ChangeDelegate { get; set; }
    }
}
