/*
 * Kinds of generated property value: Guids as objects or strings, date and time forms including
 * midnight variants, GPS position, latitude, longitude and ticks.
 */
using System;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public enum GeneratedPropertyType
    {
        Guid,
        DateTimeOffset,
        GpsPosition,
        DateTime,
        StringGuid,
        LocalTime,
        Latitude,
        Longitude,
        CurrentTicks,
        LocalDate,
        DateTimeMidnight,
        DateTimeOffsetMidnight,
    }
}
