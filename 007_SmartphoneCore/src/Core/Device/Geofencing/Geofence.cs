/*
 * Holds one circular geofence (a centre, a radius, an optional JSON association and an inside
 * flag) and compares two fences by centre and radius, and also by association when both fences
 * have one.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Device.Geofencing
{
    public class Geofence : IEquatable<Geofence>
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Radius { get; set; }
        public JObject Association { get; set; }
        public bool IsInside { get; set; }

        public bool Equals(Geofence other)
        {
            // Association is compared only when both sides have one, so if either is null the
            // fences match on coordinates and radius alone.
            if (Association != null && other.Association != null)
            {
                if (!JToken.EqualityComparer.Equals(Association, other.Association))
                    return false;
            }

            return (Latitude == other.Latitude && Longitude == other.Longitude && Radius == other.Radius);
        }
    }
}
