/*
 * Inserts and deletes events in the device calendar through the Android calendar content provider,
 * using the current main activity's content resolver. CreateEvent picks a target calendar with
 * GetCalendarId and writes the event row. If a reminder is requested, it adds an alert reminder
 * row linked by the new event ID. It returns that ID as a string, which DeleteEvent takes back to
 * remove the event.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Framework.Logging;
using Environment = Android.OS.Environment;
using Java.Util;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidCalendarProvider : ICalendarProvider
    {
        public Task<string> CreateEvent(DateTime start, DateTime end, int? reminderMinutes, string title, string notes)
        {
            // Without a current main activity the method returns null itself, not a task completed
            // with null.
            var context = ApplicationState.Instance.CurrentActivity as MainActivity;

            if (context == null)
            {
                return null;
            }

            int id = GetCalendarId(context);

            TaskCompletionSource<string> taskCompletionSource = new TaskCompletionSource<string>();

            Java.Util.Calendar beginTime = Java.Util.Calendar.Instance;
            // Java Calendar months are zero-based, so March (Month 3) becomes 2. Only the fields
            // from year down to minute are set from the DateTime.
            beginTime.Set(start.Year, start.Month - 1, start.Day, start.Hour, start.Minute);
            Java.Util.Calendar endTime = Java.Util.Calendar.Instance;
            endTime.Set(end.Year, end.Month - 1, end.Day, end.Hour, end.Minute);

            var cr = context.ContentResolver;

            var timeZone = System.TimeZone.CurrentTimeZone;

            ContentValues values = new ContentValues();
            values.Put(CalendarContract.Events.InterfaceConsts.Dtstart, beginTime.TimeInMillis);

            values.Put(CalendarContract.Events.InterfaceConsts.Dtend, endTime.TimeInMillis);
            values.Put(CalendarContract.Events.InterfaceConsts.Title, title);
            values.Put(CalendarContract.Events.InterfaceConsts.Description, notes);
            values.Put(CalendarContract.Events.InterfaceConsts.CalendarId, id);
            // The event's time zone is stored as the standard name of the local .NET time zone.
            values.Put(CalendarContract.Events.InterfaceConsts.EventTimezone, timeZone.StandardName);

            if (reminderMinutes.HasValue)
            {
                // HasAlarm marks the event as having reminders; the reminder row itself can only
                // be inserted after the event ID is known.
                values.Put(CalendarContract.Events.InterfaceConsts.HasAlarm, 1);
            }


                global::Android.Net.Uri uri = cr.Insert(CalendarContract.Events.ContentUri, values);
                // The inserted row's URI ends with its ID, so ".../events/42" gives 42. That ID
                // links the reminder row and is returned to the caller.
                long eventId = Java.Lang.Long.ParseLong(uri.LastPathSegment);

            if (reminderMinutes.HasValue)
            {
                ContentValues reminders = new ContentValues();
                reminders.Put(CalendarContract.Reminders.InterfaceConsts.EventId, eventId);
                // The alert fires reminderMinutes minutes before the event start.
                reminders.Put(CalendarContract.Reminders.InterfaceConsts.Method, (int)RemindersMethod.Alert);
                reminders.Put(CalendarContract.Reminders.InterfaceConsts.Minutes, reminderMinutes.GetValueOrDefault());

                cr.Insert(CalendarContract.Reminders.ContentUri, reminders);
            }
            // All work is done synchronously; the source only wraps the ID in an already completed
            // task.
            taskCompletionSource.TrySetResult(eventId.ToString());
            return taskCompletionSource.Task;
        }

        public void DeleteEvent(string eventId)
        {
            var context = ApplicationState.Instance.CurrentActivity as MainActivity;

            if (context == null)
            {
                return;
            }

            // Expects the numeric string produced by CreateEvent; a non-numeric value makes
            // ParseLong throw.
            global::Android.Net.Uri uri = ContentUris.WithAppendedId(CalendarContract.Events.ContentUri, Java.Lang.Long.ParseLong(eventId));
            context.ContentResolver.Delete(uri, null, null);
        }


        /// <summary>
        /// Scans all calendars and returns the first one whose isPrimary column is "1". Otherwise
        /// it returns the ID of the last row read, or 1 if the query returns no rows. The long ID
        /// is narrowed to int.
        /// </summary>
        private int GetCalendarId(global::Android.Content.Context context)
        {
            long calId = 1;
            global::Android.Database.ICursor cursor = null;
            var projection = new string[]
            {
                "_id",
                "account_name",
                "calendar_displayName",
                "ownerAccount",
                "isPrimary"
            };

            var _idIndex = 0;
            // These column positions follow the projection order: _id is 0 and isPrimary is 4.
            var primaryCalendarIndex = 4;

            global::Android.Net.Uri calendars = CalendarContract.Calendars.ContentUri;
            cursor = context.ContentResolver.Query(calendars, projection, null, null, null);
            if (cursor.MoveToFirst())
            {
                do
                {
                    calId = cursor.GetLong(_idIndex);
                    if (cursor.GetString(primaryCalendarIndex).Equals("1"))
                        return (int)calId;
                } while (cursor.MoveToNext());
            }
            return (int)calId;
        }
    }
}
