// Stand-in seam (no Android counterpart): the one place where the host runner (stubs/AndroidHost) plays Android's part.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Content;
using Android.Widget;

[assembly: InternalsVisibleTo("AndroidHost")]

namespace Android.App
{
    /// <summary>
    /// What Android's system does for the app: the UI thread, starting activities and services, showing toasts and dialogs.
    /// The runner derives from it, overrides what it drives (its UI-thread loop, the activity stack) and sets <see cref="Current"/>.
    /// The defaults are plain: UI work runs inline, activity start requests, toasts and dialogs are recorded in the lists below, service starts are dropped.
    /// The app's files all live under <see cref="DataDirectory"/>, which the runner sets from its command line.
    /// Lifecycle methods that Android calls (Activity.OnCreate, OnResume, OnActivityResult...) are protected internal:
    /// the runner, assembly "AndroidHost", calls them directly. Other set-up the runner does: the app's resources
    /// (Resources.RegisterResourceClass), its assets folder (AssetManager.Directory), its content providers
    /// (ContentResolver.RegisterProvider), and Window.PerformLayout on the activity's and the dialogs' windows after each
    /// step (that lays the views out, attaches them and tells the global-layout listeners).
    /// </summary>
    public class ActivityHost
    {
        public static ActivityHost Current { get; set; } = new ActivityHost();

        /// <summary>The app's own folder: files, cache, databases, external files, downloads and printed output live below it.</summary>
        public static string DataDirectory { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "smartphone-app");

        /// <summary>The package name the app reports.</summary>
        public static string PackageName { get; set; } = "com.pelsaro.smartphone";

        /// <summary>Requests to start an activity, in order (the default host only records them).</summary>
        public List<ActivityRequest> ActivityRequests { get; } = new List<ActivityRequest>();

        /// <summary>Receivers registered in code, with their filters.</summary>
        public List<KeyValuePair<BroadcastReceiver, IntentFilter>> Receivers { get; } = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        /// <summary>Every toast shown, oldest first.</summary>
        public List<Toast> Toasts { get; } = new List<Toast>();

        /// <summary>The dialogs on screen, oldest first.</summary>
        public List<Dialog> Dialogs { get; } = new List<Dialog>();

        /// <summary>True on the thread that runs the UI (the default host has no such thread: every thread counts).</summary>
        public virtual bool IsUiThread => true;

        /// <summary>Runs <paramref name="action"/> on the UI thread: at once when called there, queued otherwise.</summary>
        public virtual void RunOnUiThread(Action action)
        {
            action();
        }

        /// <summary>Runs <paramref name="action"/> on the UI thread after <paramref name="delayMillis"/>.</summary>
        public virtual void Post(Action action, long delayMillis)
        {
            if (delayMillis <= 0)
            {
                RunOnUiThread(action);
            }
            else
            {
                Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => RunOnUiThread(action));
            }
        }

        /// <summary>An activity (or context) asks to start another; requestCode is -1 without a result.</summary>
        public virtual void StartActivity(Context from, Intent intent, int requestCode)
        {
            lock (ActivityRequests)
            {
                ActivityRequests.Add(new ActivityRequest(from, intent, requestCode));
            }
        }

        /// <summary>The activity called Finish(); the runner pauses, stops and destroys it and returns its result.</summary>
        public virtual void Finish(Activity activity)
        {
        }

        /// <summary>StartService / StartForegroundService: the runner makes the service and hands it the intent.</summary>
        public virtual void StartService(Context from, Intent intent)
        {
        }

        /// <summary>The service stopped itself; the runner destroys it.</summary>
        public virtual void StopService(Service service)
        {
        }

        /// <summary>StopService(Intent): the runner destroys the running service of the intent's component.</summary>
        public virtual bool StopService(Context from, Intent intent) => false;

        /// <summary>The activity that would take <paramref name="intent"/>: its own component here; the runner also resolves implicit intents.</summary>
        public virtual ComponentName ResolveActivity(Intent intent) => intent.Component;

        public virtual void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Receivers)
            {
                Receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
            }
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Receivers)
            {
                Receivers.RemoveAll(r => r.Key == receiver);
            }
        }

        /// <summary>Delivers an intent to every registered receiver whose filter takes its action.</summary>
        public virtual void SendBroadcast(Context context, Intent intent)
        {
            List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers;
            lock (Receivers)
            {
                receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>(Receivers);
            }
            foreach (var pair in receivers)
            {
                if (pair.Value == null || pair.Value.HasAction(intent.Action))
                {
                    pair.Key.OnReceive(context, intent);
                }
            }
        }

        public virtual void ShowToast(Toast toast)
        {
            lock (Toasts)
            {
                Toasts.Add(toast);
            }
        }

        public virtual void ShowDialog(Dialog dialog)
        {
            lock (Dialogs)
            {
                if (!Dialogs.Contains(dialog))
                {
                    Dialogs.Add(dialog);
                }
            }
        }

        public virtual void DismissDialog(Dialog dialog)
        {
            lock (Dialogs)
            {
                Dialogs.Remove(dialog);
            }
        }
    }

    /// <summary>One StartActivity / StartActivityForResult call.</summary>
    public sealed class ActivityRequest
    {
        public ActivityRequest(Context from, Intent intent, int requestCode)
        {
            From = from;
            Intent = intent;
            RequestCode = requestCode;
        }

        public Context From { get; }

        public Intent Intent { get; }

        public int RequestCode { get; }
    }
}
