/*
 * Computes the great-circle distance between two positions with the haversine formula, on a sphere
 * of radius 3960 miles or 6371 km. HaversinePosition carries the coordinates plus an IsValid flag
 * set by its constructors. Callers check that flag before measuring, because Distance reads the
 * coordinates without checking it.
 */
using Smartphone.Core.Business.DataObjects;
using System;

namespace Smartphone.Core.Device.Geofencing
{
    public enum DistanceType { Miles, Kilometers, Meters };
    public static class Haversine
    {
        public static double Distance(HaversinePosition pos1, HaversinePosition pos2, DistanceType type)
        {
            double R = (type == DistanceType.Miles) ? 3960 : 6371;
            double dLat = toRadian(pos2.Latitude - pos1.Latitude);
            double dLon = toRadian(pos2.Longitude - pos1.Longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(toRadian(pos1.Latitude)) * Math.Cos(toRadian(pos2.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            // Math.Min caps sqrt(a) at 1, so rounding on nearly antipodal points cannot push Asin
            // outside its domain and return NaN.
            double c = 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
            double d = R * c;

            // Example: one degree of latitude is about 111.195 km, which is returned as about
            // 111195 m.
            return (type == DistanceType.Meters) ? d * 1000 : d; // if radius is metres, distance has to be in metres, then return
        }

        private static double toRadian(double val)
        {
            return (Math.PI / 180) * val;
        }
    }

    public class HaversinePosition
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool IsValid { get; set; }

        public HaversinePosition()
        { }

        public HaversinePosition(Geofence item)
        {
            if (item == null)
            {
                IsValid = false;
                return;
            }

            // A zero radius makes the fence invalid, matching the loader, which uses zero for an
            // unreadable value.
            if (item.Radius == 0)
            {
                IsValid = false;
                return;
            }

            Latitude = item.Latitude;
            Longitude = item.Longitude;
            IsValid = true;
        }


        public HaversinePosition(GpsPosition item)
        {
            if (item == null)
            {
                IsValid = false;
                return;
            }

            Latitude = item.Latitude;
            Longitude = item.Longitude;
            IsValid = true;
        }
    }
}
