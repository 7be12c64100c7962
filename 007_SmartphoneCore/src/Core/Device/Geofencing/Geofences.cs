/*
 * Extension methods that measure a GPS position against a geofence using the haversine distance in
 * metres. Both methods wrap their inputs in HaversinePosition, which marks a null input or a
 * zero-radius fence as invalid. In that case IsInside reports false and GetDistance reports null.
 */
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Device.Geofencing
{
    public static class GeofenceEvaluator
    {
        public static bool IsInside(this GpsPosition pos, Geofence geofence)
        {
            HaversinePosition gpsPosition = new HaversinePosition(pos);
            HaversinePosition geofencePosition = new HaversinePosition(geofence);

            if (false == gpsPosition.IsValid || false == geofencePosition.IsValid)
                return false;

            var distance = Haversine.Distance(gpsPosition, geofencePosition, DistanceType.Meters);

            // The boundary counts as inside: with a 100 m radius, a distance of exactly 100 m
            // returns true.
            return (distance <= geofence.Radius);
        }

        public static double? GetDistance(this Geofence geofence, GpsPosition pos)
        {
            HaversinePosition gpsPosition = new HaversinePosition(pos);
            HaversinePosition geofencePosition = new HaversinePosition(geofence);

            if (false == gpsPosition.IsValid || false == geofencePosition.IsValid)
                return null;

            return Haversine.Distance(gpsPosition, geofencePosition, DistanceType.Meters);
        }
    }
}
