/*
 * Names the part to take from a date and time: from millisecond up to year, or the day of the week
 * or of the year.
 */
using System;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public enum DateTimePartType
    {
        Millisecond,
        Second,
        Minute,
        Hour,
        Day,
        Month,
        Year,
        DayOfWeek,
        DayOfYear
    }
}
