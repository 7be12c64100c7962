// Stand-in for the phone's other programs (camera, file picker, speech recognizer, browser...) as far as the app hands intents to them: which program takes an intent.
using System.Linq;
using Android.Content;

namespace AndroidHost
{
    /// <summary>The programs of the phone that the runner plays, each by the actions (and data schemes) it takes.</summary>
    internal static class Programs
    {
        /// <summary>Action, data scheme (null: any) and the program's name.</summary>
        private static readonly (string Action, string Scheme, string Name)[] Table =
        {
            ("android.media.action.IMAGE_CAPTURE", null, "camera"),
            (Intent.ActionOpenDocument, null, "file picker"),
            (Intent.ActionPick, null, "file picker"),
            ("android.speech.action.RECOGNIZE_SPEECH", null, "speech recognizer"),
            (Intent.ActionView, "http", "browser"),
            (Intent.ActionView, "https", "browser"),
            (Intent.ActionView, "geo", "maps"),
            (Intent.ActionDial, "tel", "dialer"),
            (Intent.ActionSendMultiple, null, "mail"),
            (Android.Provider.Settings.ActionSettings, null, "settings"),
            (Android.Provider.Settings.ActionApplicationDetailsSettings, null, "settings"),
        };

        /// <summary>The program that takes <paramref name="intent"/>, or null; a chooser is the program of the intent it offers.</summary>
        public static string Find(Intent intent)
        {
            if (intent.Action == Intent.ActionChooser)
            {
                return intent.GetParcelableExtra(Intent.ExtraIntent) is Intent offered ? Find(offered) : null;
            }
            return Table.FirstOrDefault(p => p.Action == intent.Action && (p.Scheme == null || p.Scheme == intent.Data?.Scheme)).Name;
        }
    }
}
