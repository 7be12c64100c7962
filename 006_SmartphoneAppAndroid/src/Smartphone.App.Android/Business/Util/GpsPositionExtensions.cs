/*
 * Converts Android Location objects into GpsPosition data objects, provides a validity test, and
 * replaces missing or NaN readings with zero before they are copied.
 */
using System;
using Android.Locations;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Util;

public static partial class GpsPositionExtensions
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// A null location gives null. Otherwise the fix time, in milliseconds since the epoch as UTC,
    /// is converted to local time, and the location is sanitised before its fields are copied.
    /// </summary>
    public static GpsPosition Convert(this Location location)
    {
        if (location == null)
        {
            return null;
        }

        var dateTime = FromUnixTimestamp(location.Time);

        var convertedDate = TimeZoneInfo.ConvertTime(new DateTimeOffset(dateTime), TimeZoneInfo.Local);

        // Sanitize changes the caller's Location object itself, not a copy.
        location.Sanitize();

        return new GpsPosition
        {
            Altitude = location.Altitude,
            DateCreated = convertedDate,
            Heading = location.Bearing,
            Latitude = location.Latitude,
            Longitude = location.Longitude,
            Speed = location.Speed,
            HDOP = (short)location.Accuracy
        };
    }

    public static bool IsValidPosition(this Location location)
    {
        // A latitude or longitude of exactly zero counts as invalid, even when the other
        // coordinate is set.
        return location != null && location.Latitude != 0d && location.Longitude != 0d;
    }

    public static void Sanitize(this Location location)
    {
        // A reading is zeroed when the Location reports it as absent or when it is NaN, so later
        // arithmetic never sees NaN.
        if (!location.HasAltitude || double.IsNaN(location.Altitude))
        {
            location.Altitude = 0;
        }

        if (!location.HasSpeed || float.IsNaN(location.Speed))
        {
            location.Speed = 0;
        }

        if (!location.HasBearing || float.IsNaN(location.Bearing))
        {
            location.Bearing = 0;
        }

        if (!location.HasAccuracy || float.IsNaN(location.Accuracy))
        {
            location.Accuracy = 0;
        }
    }

    private static DateTime FromUnixTimestamp(long unixTimeMillis)
    {
        return UnixEpoch.AddMilliseconds(unixTimeMillis);
    }
}
