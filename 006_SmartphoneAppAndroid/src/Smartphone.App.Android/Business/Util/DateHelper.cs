/*
 * Extension helpers that convert a Java Date to a DateTimeOffset and convert between a DateTime
 * and a count of minutes since midnight.
 */
using System;
using Android.Text;
using Java.Lang;
using Java.Util;

namespace Smartphone.App.Android.Business.Util;

public static class DateHelper
{
    public static DateTimeOffset GetDate(this Date date)
    {
        // Java's Date.Time is milliseconds since the Unix epoch, and the UTC DateTime built from
        // it gives a DateTimeOffset with a zero offset.
        return new DateTimeOffset(date.Time.FromUnixTime());
    }

    private static DateTime FromUnixTime(this long unixTimeMillis)
    {
        var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return epoch.AddMilliseconds(unixTimeMillis);
    }


    public static short MinutesSinceMidnight(this DateTime time)
    {
        // Because Hour is at most 23 and Minute at most 59, the value is at most 1439, so it
        // always fits in a short.
        var value = time.Hour * 60 + time.Minute;
        if (value > short.MaxValue)
        {
            return 0;
        }

        return (short)value;
    }

    /// <summary>
    /// Discards the time of day of startDate and adds the minutes. For example, a start at 15:20
    /// with 90 gives 01:30 on the same calendar day.
    /// </summary>
    public static DateTime GetDate(this DateTime startDate, short minutesSinceMidnight)
    {
        return startDate.Date.AddMinutes(minutesSinceMidnight);
    }
}
