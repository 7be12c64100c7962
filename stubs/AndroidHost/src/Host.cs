// Stand-in for the Android system's part in running the app: it creates the application and its activities, keeps the activity stack and drives each activity's lifecycle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace AndroidHost
{
    /// <summary>
    /// Plays Android's part for an app: sets up its data folder and resources, creates its content
    /// providers and its application, starts its launcher activity and then every activity it asks for, on one UI thread.
    /// A person uses it through <see cref="Run"/> (see Commands.cs), which returns what the screen shows.
    /// </summary>
    public sealed partial class Host : ActivityHost
    {
        /// <summary>How long a command waits for the app to settle.</summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private readonly Assembly _app;

        private readonly List<Activity> _stack = new List<Activity>();

        /// <summary>How far each live activity is: 1 created, 2 started, 3 resumed (Android's states); -1 once stopped.</summary>
        private readonly Dictionary<Activity, int> _states = new Dictionary<Activity, int>();

        /// <summary>What happened since the last screen that the screen itself does not show (crashes, requests nobody on this device answers).</summary>
        private readonly List<string> _notes = new List<string>();

        private int _toastsShown;

        private int _soundsShown;

        private int _spokenShown;

        private readonly HashSet<Notification> _notificationsShown = new HashSet<Notification>();

        /// <summary>The running services, one a class, and the last start id given.</summary>
        private readonly Dictionary<Type, Service> _services = new Dictionary<Type, Service>();

        private int _startId;

        /// <param name="resourceClass">The app's generated Resource class; its assembly is the app.</param>
        public Host(Type resourceClass, string dataDirectory)
        {
            _app = resourceClass.Assembly;
            Ui = new UiThread(Crash) { Idle = Layout };
            DataDirectory = Path.GetFullPath(dataDirectory);
            Directory.CreateDirectory(DataDirectory);
            // Xamarin gives the app's files folder as its "personal" folder; .NET on Linux reads it from XDG_DOCUMENTS_DIR
            var files = Path.Combine(DataDirectory, "files");
            Directory.CreateDirectory(files);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", files);
            // the phone's ANDROID_ID: a random 64-bit number made once and kept, so each start on the folder is the same device
            var androidId = Path.Combine(DataDirectory, "android_id");
            if (!File.Exists(androidId))
            {
                File.WriteAllText(androidId, Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(8)).ToLowerInvariant());
            }
            Android.Provider.Settings.Store[Android.Provider.Settings.Secure.AndroidId] = File.ReadAllText(androidId);
            // AWS (the photo upload's STS and S3) is the server stand-in: AWSSDK's own settings, unless given, name its region and address
            Environment.SetEnvironmentVariable("AWS_REGION", Environment.GetEnvironmentVariable("AWS_REGION") ?? "ap-southeast-2");
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL", Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL") ?? "http://127.0.0.1:5080/");
            var printed = Path.Combine(DataDirectory, "printed");
            Brother.Sdk.Java.BrotherPrinters.OutputFolder = printed;
            LinkOS.Plugin.ConnectionBuilder.OutputFolder = printed;
            Android.Content.Res.Resources.RegisterResourceClass(resourceClass, Path.Combine(Path.GetDirectoryName(_app.Location), "Resources"));
            Current = this;
        }

        private UiThread Ui { get; }

        /// <summary>
        /// Android's start of the app: its providers, its application, then its launcher activity, or the activity that takes
        /// <paramref name="link"/> when a link opened in another app or the browser starts the app; returns the first screen.
        /// </summary>
        public string Start(string link = null)
        {
            Ui.Invoke(() =>
            {
                var application = (Application)Activator.CreateInstance(Marked<ApplicationAttribute>(a => true).Single(), IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                foreach (var type in Marked<ContentProviderAttribute>(a => true))
                {
                    var provider = (ContentProvider)Activator.CreateInstance(type);
                    foreach (var authority in type.GetCustomAttribute<ContentProviderAttribute>().Authorities)
                    {
                        ContentResolver.RegisterProvider(authority.Replace("${applicationId}", PackageName), provider);
                    }
                    provider.OnCreate();
                }
                application.OnCreate();
                var launcher = new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
                launcher.Component = new ComponentName(application, Marked<ActivityAttribute>(a => a.MainLauncher).Single());
                StartActivity(application, link != null ? Link(link) : launcher, -1);
                return 0;
            });
            return Run("wait");
        }

        private IEnumerable<Type> Marked<T>(Func<T, bool> which) where T : Attribute =>
            _app.GetTypes().Where(t => t.GetCustomAttribute<T>() is T attribute && which(attribute));

        public override bool IsUiThread => Ui.IsCurrent;

        public override void RunOnUiThread(Action action) => Ui.Run(action);

        public override void Post(Action action, long delayMillis) => Ui.Post(action, delayMillis);

        /// <summary>Android starts the activity once the caller's current work is done.</summary>
        public override void StartActivity(Context from, Intent intent, int requestCode)
        {
            base.StartActivity(from, intent, requestCode);
            Ui.Enqueue(() => Launch(from as Activity, intent, requestCode));
        }

        public override void Finish(Activity activity)
        {
            Ui.Enqueue(() => Remove(activity));
        }

        /// <summary>The request for a result that waits on another program of the phone (its name: <see cref="ResolveActivity"/>'s class name), or null.</summary>
        internal ActivityRequest Waiting { get; private set; }

        /// <summary>The intent's own component, else the app's activity whose intent filter takes it, else a program of the phone (no managed class), else null.</summary>
        public override ComponentName ResolveActivity(Intent intent)
        {
            if (intent.Component != null)
            {
                return intent.Component;
            }
            var own = Marked<ActivityAttribute>(a => true).FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)
                && intent.Categories.All(c => f.Categories?.Contains(c) == true)
                && (f.DataScheme == null ? intent.Data == null : f.DataScheme == intent.Data?.Scheme)));
            var program = own == null ? Programs.Find(intent) : null;
            return own != null ? new ComponentName(Application.Context, own) : program != null ? new ComponentName("phone", program) : null;
        }

        /// <summary>The program that had the request answers it (or the person left it: Canceled); the app comes back to the front with the result.</summary>
        internal void Answer(Result result, Intent data)
        {
            var request = Waiting;
            Waiting = null;
            if (request?.From is Activity from && _states.ContainsKey(from))
            {
                MoveTo(from, 2);
                from.OnActivityResult(request.RequestCode, result, data);
                MoveTo(from, 3);
            }
        }

        private void Launch(Activity from, Intent intent, int requestCode)
        {
            var component = ResolveActivity(intent);
            var type = component?.Type;
            if (component != null && type == null)
            {
                // another program of the phone: it comes to the front, and a request for a result waits on it
                var offered = intent.Action == Intent.ActionChooser ? (Intent)intent.GetParcelableExtra(Intent.ExtraIntent) : intent;
                // the mail program shows the message the app put in the intent: its recipients, subject, text and attachments
                var attached = offered.GetParcelableArrayListExtra(Intent.ExtraStream);
                var mail = component.ClassName != "mail" ? string.Empty : $" to {string.Join(", ", offered.Extras?.GetValue(Intent.ExtraEmail) as string[] ?? new string[0])}"
                    + $" | subject {offered.GetStringExtra(Intent.ExtraSubject)} | text {offered.Extras?.GetValue(Intent.ExtraText)} | attached {(attached == null ? "nothing" : string.Join(", ", attached))}";
                Note($"-> {component.ClassName}: {offered.Action} {offered.Data}".TrimEnd() + mail);
                if (requestCode >= 0 && from != null)
                {
                    Waiting = new ActivityRequest(from, intent, requestCode);
                    MoveTo(from, 1);
                }
                return;
            }
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                Note($"(the app asked the system for {intent}: nothing on this device answers)");
                return;
            }
            var top = _stack.LastOrDefault();
            var declared = type.GetCustomAttribute<ActivityAttribute>();
            bool singleTop = declared?.LaunchMode == Android.Content.PM.LaunchMode.SingleTop || (intent.Flags & ActivityFlags.SingleTop) != 0;
            var existing = (intent.Flags & ActivityFlags.ClearTop) != 0 ? _stack.LastOrDefault(a => a.GetType() == type) : null;
            if (existing != null)
            {
                foreach (var above in _stack.Skip(_stack.IndexOf(existing) + 1).Reverse().ToList())
                {
                    Remove(above);
                }
                top = existing;
            }
            if (top != null && top.GetType() == type && (singleTop || existing != null))
            {
                MoveTo(top, 2);
                top.OnNewIntent(intent);
                MoveTo(top, 3);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.IsTaskRoot = _stack.Count == 0;
            activity.Title = declared?.Label;
            if (requestCode >= 0)
            {
                activity.CallingActivity = from;
                activity.RequestCode = requestCode;
            }
            if (top != null)
            {
                MoveTo(top, 2);
            }
            _stack.Add(activity);
            _states[activity] = 0;
            MoveTo(activity, 3);
            if (top != null && _stack.Contains(top))
            {
                MoveTo(top, 1);
                if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                {
                    Remove(top);
                }
            }
        }

        /// <summary>Android's part in a service start: the service is made once (OnCreate), then each start request goes to its OnStartCommand.</summary>
        public override void StartService(Context from, Intent intent)
        {
            Ui.Enqueue(() =>
            {
                var type = intent.Component?.Type;
                if (type == null || !typeof(Service).IsAssignableFrom(type))
                {
                    Note($"(the app asked the system for the service {intent}: nothing on this device answers)");
                    return;
                }
                if (!_services.TryGetValue(type, out var service))
                {
                    service = (Service)Activator.CreateInstance(type, true);
                    _services[type] = service;
                    service.OnCreate();
                }
                service.OnStartCommand(intent, 0, ++_startId);
            });
        }

        public override void StopService(Service service)
        {
            Ui.Enqueue(() =>
            {
                if (_services.TryGetValue(service.GetType(), out var running) && running == service)
                {
                    _services.Remove(service.GetType());
                    service.OnDestroy();
                }
            });
        }

        public override bool StopService(Context from, Intent intent)
        {
            var type = intent.Component?.Type;
            Ui.Enqueue(() =>
            {
                if (type != null && _services.TryGetValue(type, out var running))
                {
                    StopService(running);
                }
            });
            return type != null;
        }

        /// <summary>
        /// A broadcast reaches, on the UI thread, its explicit component, or else the receivers registered in code and those the app
        /// declares ([BroadcastReceiver] with an [IntentFilter] that takes the action), a new one for each broadcast as on Android.
        /// </summary>
        public override void SendBroadcast(Context context, Intent intent)
        {
            Ui.Enqueue(() =>
            {
                var declared = intent.Component?.Type != null ? new[] { intent.Component.Type }
                    : Marked<BroadcastReceiverAttribute>(a => true).Where(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
                if (intent.Component == null)
                {
                    base.SendBroadcast(context, intent);
                }
                foreach (var type in declared.Where(typeof(BroadcastReceiver).IsAssignableFrom))
                {
                    ((BroadcastReceiver)Activator.CreateInstance(type, true)).OnReceive(Application.Context, intent);
                }
            });
        }

        /// <summary>Takes a finished activity off the stack; the one below gets its result and comes back.</summary>
        private void Remove(Activity activity)
        {
            int index = _stack.IndexOf(activity);
            if (index < 0)
            {
                return;
            }
            MoveTo(activity, 2);
            _stack.RemoveAt(index);
            var below = _stack.LastOrDefault();
            if (index == _stack.Count && below != null)
            {
                // Android starts the caller again, hands it the result, then resumes it
                MoveTo(below, 2);
                if (activity.CallingActivity != null && _stack.Contains(activity.CallingActivity))
                {
                    activity.CallingActivity.OnActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                }
                MoveTo(below, 3);
            }
            MoveTo(activity, 0);
            _states.Remove(activity);
        }

        /// <summary>Calls the lifecycle methods that take <paramref name="activity"/> up or down to <paramref name="state"/> (0 destroyed ... 3 resumed).</summary>
        private void MoveTo(Activity activity, int state)
        {
            int now = _states[activity];
            while (Math.Abs(now) < state && !(activity.IsFinishing && now > 0))
            {
                switch (now)
                {
                    case 0:
                        activity.OnCreate(null);
                        now = 1;
                        break;
                    case 1:
                        activity.OnStart();
                        activity.OnPostCreate(null);
                        now = 2;
                        break;
                    case -1:
                        activity.OnRestart();
                        activity.OnStart();
                        now = 2;
                        break;
                    case 2:
                        activity.OnResume();
                        activity.OnPostResume();
                        now = 3;
                        break;
                }
                _states[activity] = now;
            }
            while (Math.Abs(now) > state)
            {
                switch (now)
                {
                    case 3:
                        activity.OnPause();
                        now = 2;
                        break;
                    case 2:
                        activity.OnStop();
                        now = -1;
                        break;
                    default:
                        activity.OnDestroy();
                        now = 0;
                        break;
                }
                _states[activity] = now;
            }
        }

        /// <summary>Lays out the windows on screen: the top activity's and the open dialogs'.</summary>
        private void Layout()
        {
            _stack.LastOrDefault()?.Window.PerformLayout();
            foreach (var dialog in OpenDialogs())
            {
                dialog.Window.PerformLayout();
            }
        }

        private List<Dialog> OpenDialogs()
        {
            lock (Dialogs)
            {
                return Dialogs.Where(d => d.IsShowing).ToList();
            }
        }

        private void Crash(Exception e)
        {
            Console.Error.WriteLine(e);
            Note($"!! the app crashed on the UI thread: {e.GetType().Name}: {e.Message}");
        }

        private void Note(string line)
        {
            lock (_notes)
            {
                _notes.Add(line);
            }
        }

        /// <summary>The notes and toasts since the last call.</summary>
        private void TakeNews(StringBuilder text)
        {
            lock (_notes)
            {
                _notes.ForEach(n => text.AppendLine(n));
                _notes.Clear();
            }
            lock (Toasts)
            {
                foreach (var toast in Toasts.Skip(_toastsShown))
                {
                    text.AppendLine("toast: " + (toast.Text ?? Screen.TextsOf(toast.View)));
                }
                _toastsShown = Toasts.Count;
            }
            var notifications = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
            lock (notifications.Notifications)
            {
                foreach (var notification in notifications.Notifications.Values.Where(_notificationsShown.Add))
                {
                    text.AppendLine($"notification: {notification.ContentTitle} | {notification.ContentText}");
                }
            }
            lock (Android.Media.SoundPool.Played)
            {
                foreach (var sound in Android.Media.SoundPool.Played.Skip(_soundsShown))
                {
                    text.AppendLine("sound: " + Android.Content.Res.Resources.GetResourceEntryName(sound));
                }
                _soundsShown = Android.Media.SoundPool.Played.Count;
            }
            lock (Android.Speech.Tts.TextToSpeech.Spoken)
            {
                foreach (var phrase in Android.Speech.Tts.TextToSpeech.Spoken.Skip(_spokenShown))
                {
                    text.AppendLine("spoken: " + phrase);
                }
                _spokenShown = Android.Speech.Tts.TextToSpeech.Spoken.Count;
            }
            TakeOutsideNews(text);
        }
    }
}
