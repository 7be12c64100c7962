using System;
using System.Threading.Tasks;
namespace Smartphone.Core.Framework
{
    /// <summary>
    /// The id string returned by CreateEvent is what DeleteEvent takes, so callers must keep it to
    /// remove the event later.
    /// </summary>
    public interface ICalendarProvider
    {
        /// <summary>
        /// Creates an event and returns the ID
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="reminderMinutes">Minutes before expiry to show a reminder</param>
        /// <param name="title"></param>
        /// <param name="notes"></param>
        /// <returns></returns>
        Task<string> CreateEvent(DateTime start, DateTime end, int? reminderMinutes, string title, string notes);

        /// <summary>
        /// Deletes the event with the given id.
        /// </summary>
        /// <param name="eventId"></param>
        void DeleteEvent(string eventId);
    }
}
