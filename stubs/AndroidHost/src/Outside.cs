// Stand-in for the phone's other apps as they reach the app (a link opened in another app or the browser, an exported activity started by another app) and for the phone's programs that keep what the app hands them (text messages sent, vibrations, calendar events), which the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Provider;

namespace AndroidHost
{
    public sealed partial class Host
    {
        private int _textsShown;

        private int _vibrationsShown;

        /// <summary>The calendar's events as the last screen showed them, by id.</summary>
        private Dictionary<long, string> _eventsShown = new Dictionary<long, string>();

        /// <summary>A link opened in another app or the browser: a view intent that Android hands to the app whose filter takes it, or to a program of the phone.</summary>
        private static Intent Link(string url) =>
            new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)).AddCategory(Intent.CategoryBrowsable).AddFlags(ActivityFlags.NewTask);

        /// <summary>Another app starts one of the app's activities by its class name, which Android allows only for an exported activity.</summary>
        private string LaunchExported(string name)
        {
            var type = Marked<ActivityAttribute>(a => true).FirstOrDefault(t => t.Name == name);
            if (type == null || !type.GetCustomAttribute<ActivityAttribute>().Exported)
            {
                return $"the app has no exported activity \"{name}\"";
            }
            StartActivity(Application.Context, new Intent(Application.Context, type).AddFlags(ActivityFlags.NewTask), -1);
            return null;
        }

        /// <summary>The previous app installed on the phone with its data in <paramref name="folder"/>, offering its files to the app (its FileTransferProvider).</summary>
        public static void UsePreviousApp(string folder)
        {
            ContentResolver.RegisterProvider(PreviousAppFiles.Authority, new PreviousAppFiles(folder));
        }

        /// <summary>The text messages sent, the vibrations and the calendar's new and deleted events since the last screen.</summary>
        private void TakeOutsideNews(StringBuilder text)
        {
            lock (Android.Telephony.SmsManager.Sent)
            {
                Android.Telephony.SmsManager.Sent.Skip(_textsShown).ToList().ForEach(sms => text.AppendLine("sms: " + sms));
                _textsShown = Android.Telephony.SmsManager.Sent.Count;
            }
            var vibrations = ((Android.OS.Vibrator)Application.Context.GetSystemService(Context.VibratorService)).Vibrations.ToList();
            vibrations.Skip(_vibrationsShown).ToList().ForEach(ms => text.AppendLine($"vibration: {ms} ms"));
            _vibrationsShown = vibrations.Count;
            var events = Rows(CalendarContract.Events.ContentUri, "_id", CalendarContract.Events.InterfaceConsts.Title, CalendarContract.Events.InterfaceConsts.Dtstart, CalendarContract.Events.InterfaceConsts.Dtend)
                .ToDictionary(e => long.Parse(e[0]), e => $"\"{e[1]}\" {When(e[2])} to {When(e[3])}");
            var reminders = Rows(CalendarContract.Reminders.ContentUri, CalendarContract.Reminders.InterfaceConsts.EventId, CalendarContract.Reminders.InterfaceConsts.Minutes);
            foreach (var added in events.Where(e => !_eventsShown.ContainsKey(e.Key)))
            {
                var reminder = reminders.FirstOrDefault(r => r[0] == added.Key.ToString());
                text.AppendLine($"calendar: event {added.Key} {added.Value}" + (reminder == null ? string.Empty : $", reminder {reminder[1]} min before"));
            }
            _eventsShown.Keys.Except(events.Keys).ToList().ForEach(id => text.AppendLine($"calendar: event {id} deleted"));
            _eventsShown = events;
        }

        /// <summary>The rows at <paramref name="uri"/>, read through the content resolver as the phone's calendar reads them.</summary>
        private static List<string[]> Rows(Android.Net.Uri uri, params string[] columns)
        {
            var rows = new List<string[]>();
            var cursor = Application.Context.ContentResolver.Query(uri, columns, null, null, null);
            for (bool more = cursor.MoveToFirst(); more; more = cursor.MoveToNext())
            {
                rows.Add(Enumerable.Range(0, columns.Length).Select(cursor.GetString).ToArray());
            }
            cursor.Close();
            return rows;
        }

        private static string When(string millis) => DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(millis)).LocalDateTime.ToString("yyyy-MM-dd HH:mm");
    }
}
