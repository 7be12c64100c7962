// Stand-in for Android.Provider (Mono.Android): Settings with the device's settings store, and the MediaStore and CalendarContract names and content URIs.
using System.Collections.Generic;
using Android.Content;

namespace Android.Provider
{
    public enum ScreenBrightness
    {
        ModeManual = 0,
        ModeAutomatic = 1,
    }

    public enum SecurityLocationMode
    {
        Off = 0,
        HighAccuracy = 3,
    }

    public enum RemindersMethod
    {
        Alert = 1,
    }

    public sealed partial class Settings : Java.Lang.Object
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionNfcSettings = "android.settings.NFC_SETTINGS";
        public const string ActionSettings = "android.settings.SETTINGS";

        /// <summary>Host input: the device's settings (Secure and System names share one store); the runner may change them.</summary>
        public static IDictionary<string, string> Store { get; } = new Dictionary<string, string>
        {
            [Secure.AndroidId] = ((uint)global::System.Environment.MachineName.GetHashCode()).ToString("x8") + "a0d5e11c",
            [Secure.LocationMode] = ((int)SecurityLocationMode.HighAccuracy).ToString(),
            [System.ScreenBrightness] = "128",
            [System.ScreenBrightnessMode] = ((int)Provider.ScreenBrightness.ModeAutomatic).ToString(),
        };

        private static string Get(string name)
        {
            lock (Store)
            {
                return Store.TryGetValue(name, out var value) ? value : null;
            }
        }

        private static int GetInt(string name) => int.TryParse(Get(name), out var value) ? value : throw new SettingNotFoundException(name);

        private static bool Put(string name, string value)
        {
            lock (Store)
            {
                Store[name] = value;
            }

            return true;
        }

        public partial class SettingNotFoundException : Java.Lang.Exception
        {
            public SettingNotFoundException(string msg) : base(msg)
            {
            }
        }

        public sealed partial class Secure : Java.Lang.Object
        {
            public const string AndroidId = "android_id";
            public const string LocationMode = "location_mode";

            public static int GetInt(ContentResolver cr, string name) => Settings.GetInt(name);

            public static string GetString(ContentResolver resolver, string name) => Get(name);
        }

        public sealed partial class System : Java.Lang.Object
        {
            public const string ScreenBrightness = "screen_brightness";
            public const string ScreenBrightnessMode = "screen_brightness_mode";

            /// <summary>The app may change system settings on the host device.</summary>
            public static bool CanWrite(Context context) => true;

            public static int GetInt(ContentResolver cr, string name) => Settings.GetInt(name);

            public static bool PutInt(ContentResolver cr, string name, int value) => Put(name, value.ToString());
        }
    }

    public sealed partial class MediaStore : Java.Lang.Object
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public sealed partial class Images : Java.Lang.Object
        {
            public sealed partial class Media : Java.Lang.Object
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");

                public static partial class InterfaceConsts
                {
                    public const string Id = "_id";
                    public const string Data = "_data";
                    public const string DisplayName = "_display_name";
                    public const string Size = "_size";
                }
            }
        }
    }

    public sealed partial class CalendarContract : Java.Lang.Object
    {
        private const string Authority = "content://com.android.calendar/";

        public sealed partial class Calendars : Java.Lang.Object
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse(Authority + "calendars");
        }

        public sealed partial class Events : Java.Lang.Object
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse(Authority + "events");

            public static partial class InterfaceConsts
            {
                public const string CalendarId = "calendar_id";
                public const string Description = "description";
                public const string Dtend = "dtend";
                public const string Dtstart = "dtstart";
                public const string EventTimezone = "eventTimezone";
                public const string HasAlarm = "hasAlarm";
                public const string Title = "title";
            }
        }

        public sealed partial class Reminders : Java.Lang.Object
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse(Authority + "reminders");

            public static partial class InterfaceConsts
            {
                public const string EventId = "event_id";
                public const string Method = "method";
                public const string Minutes = "minutes";
            }
        }
    }
}
