// Stand-in for the Android application components: Activity, Application, Service, Dialog (Mono.Android); members the app and the bindings call only.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// One screen. Android (here the host runner, through the protected internal lifecycle methods) creates it and calls
    /// OnCreate/OnStart/OnPostCreate/OnResume...; its content view lives in <see cref="Window"/>'s decor view.
    /// </summary>
    public partial class Activity : Android.Views.ContextThemeWrapper
    {
        private Window _window;

        private FragmentManager _fragmentManager;

        public Activity()
        {
        }

        public Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Application Application => Application.Context as Application;

        /// <summary>The intent that started this activity (set by the host).</summary>
        public Intent Intent { get; set; } = new Intent();

        public Window Window => _window ?? (_window = new Window(this));

        public IWindowManager WindowManager => (IWindowManager)GetSystemService(WindowService);

        public FragmentManager FragmentManager => _fragmentManager ?? (_fragmentManager = new FragmentManager(this));

        public View CurrentFocus => Window.DecorView.FindFocus();

        public string Title { get; set; }

        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed { get; internal set; }

        /// <summary>True when no activity started this one (the host sets it for the launcher).</summary>
        public bool IsTaskRoot { get; set; } = true;

        /// <summary>The result that Finish hands back to the caller of StartActivityForResult.</summary>
        public Result ResultCode { get; private set; } = Result.Canceled;

        public Intent ResultData { get; private set; }

        /// <summary>The activity that started this one for a result, and its request code (set by the host).</summary>
        public Activity CallingActivity { get; set; }

        public int RequestCode { get; set; } = -1;

        public virtual void SetContentView(int layoutResId)
        {
            Window.SetContentView(LayoutInflater.From(this).Inflate(layoutResId, null));
        }

        public virtual void SetContentView(View view)
        {
            Window.SetContentView(view);
        }

        public virtual View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);

        public void RunOnUiThread(Action action)
        {
            ActivityHost.Current.RunOnUiThread(action);
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            ActivityHost.Current.StartActivity(this, intent, requestCode);
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish()
        {
            if (!IsFinishing)
            {
                IsFinishing = true;
                ActivityHost.Current.Finish(this);
            }
        }

        public void FinishAndRemoveTask()
        {
            Finish();
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                OnBackPressed();
                return true;
            }
            return false;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
            Application?.Dispatch(callbacks => callbacks.OnActivityCreated(this, savedInstanceState));
        }

        protected internal virtual void OnStart()
        {
            Application?.Dispatch(callbacks => callbacks.OnActivityStarted(this));
        }

        protected internal virtual void OnRestart()
        {
        }

        protected internal virtual void OnPostCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnResume()
        {
            Application?.Dispatch(callbacks => callbacks.OnActivityResumed(this));
        }

        protected internal virtual void OnPostResume()
        {
        }

        protected internal virtual void OnPause()
        {
            Application?.Dispatch(callbacks => callbacks.OnActivityPaused(this));
        }

        protected internal virtual void OnStop()
        {
            Application?.Dispatch(callbacks => callbacks.OnActivityStopped(this));
        }

        protected internal virtual void OnDestroy()
        {
            IsDestroyed = true;
            Application?.Dispatch(callbacks => callbacks.OnActivityDestroyed(this));
        }

        protected internal virtual void OnNewIntent(Intent intent)
        {
        }

        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }
    }

    /// <summary>The process-wide application object; the first one created is <see cref="Context"/>.</summary>
    public partial class Application : Android.Content.ContextWrapper
    {
        private static Context _context;

        /// <summary>True while <see cref="_context"/> is the plain Application made because none was created yet.</summary>
        private static bool _placeholder;

        private readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
            Register(this);
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Register(this);
        }

        /// <summary>The application context: the first Application the host created (a plain one until it does).</summary>
        public static Context Context
        {
            get
            {
                if (_context == null)
                {
                    new Application();
                    _placeholder = true;
                }
                return _context;
            }
            set => _context = value;
        }

        private static void Register(Application application)
        {
            if (_context == null || _placeholder)
            {
                _context = application;
                _placeholder = false;
            }
        }

        public override Context ApplicationContext => _context ?? this;

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public virtual void OnTrimMemory(TrimMemory level)
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (_callbacks)
            {
                _callbacks.Add(callback);
            }
        }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] callbacks;
            lock (_callbacks)
            {
                callbacks = _callbacks.ToArray();
            }
            foreach (var callback in callbacks)
            {
                call(callback);
            }
        }

        public partial interface IActivityLifecycleCallbacks : Android.Runtime.IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityDestroyed(Activity activity);

            void OnActivityPaused(Activity activity);

            void OnActivityResumed(Activity activity);

            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            void OnActivityStarted(Activity activity);

            void OnActivityStopped(Activity activity);
        }
    }

    public enum StartCommandResult
    {
        Sticky = 1,
        NotSticky = 2,
    }

    [Flags]
    public enum StartCommandFlags
    {
    }

    /// <summary>A background component; the host creates it for a StartService request and calls OnCreate/OnStartCommand.</summary>
    public abstract partial class Service : Android.Content.ContextWrapper
    {
        protected Service()
        {
        }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Application Application => Application.Context as Application;

        /// <summary>The notification shown while the service runs in the foreground, with its id.</summary>
        public Notification ForegroundNotification { get; private set; }

        public int ForegroundId { get; private set; }

        public bool IsStopped { get; private set; }

        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }

        public void StartForeground(int id, Notification notification)
        {
            ForegroundId = id;
            ForegroundNotification = notification;
        }

        public void StopForeground(bool removeNotification)
        {
            ForegroundNotification = null;
        }

        public void StopSelf()
        {
            IsStopped = true;
            ActivityHost.Current.StopService(this);
        }

        public void StopSelf(int startId) => StopSelf();
    }

    /// <summary>Handles each start request in OnHandleIntent, one at a time, off the UI thread.</summary>
    public abstract partial class IntentService : Service
    {
        private readonly object _gate = new object();

        protected IntentService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected IntentService(string name)
        {
            Name = name;
        }

        protected IntentService() : this("IntentService")
        {
        }

        public string Name { get; }

        public override IBinder OnBind(Intent intent) => null;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                lock (_gate)
                {
                    OnHandleIntent(intent);
                }
                StopSelf(startId);
            });
            return StartCommandResult.NotSticky;
        }

        protected abstract void OnHandleIntent(Intent intent);
    }

    /// <summary>A window over the activity; Show and Dismiss tell the host, which prints the open dialogs.</summary>
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        private Window _window;

        private IDialogInterfaceOnKeyListener _keyListener;

        public Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Dialog(Android.Content.Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Window Window => _window ?? (_window = new Window(Context));

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public bool CanceledOnTouchOutside { get; private set; } = true;

        public event EventHandler DismissEvent;

        public event EventHandler CancelEvent;

        public event EventHandler ShowEvent;

        public bool RequestWindowFeature(int featureId) => Window.RequestFeature((WindowFeatures)featureId);

        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;

        public void SetContentView(View view) => Window.SetContentView(view);

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public void SetOnKeyListener(IDialogInterfaceOnKeyListener onKeyListener) => _keyListener = onKeyListener;

        public virtual void Show()
        {
            IsShowing = true;
            ActivityHost.Current.ShowDialog(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (IsShowing)
            {
                IsShowing = false;
                ActivityHost.Current.DismissDialog(this);
                // Android posts the dismiss listener to the dialog's handler: what the tap was doing runs first
                ActivityHost.Current.Post(() => DismissEvent?.Invoke(this, EventArgs.Empty), 0);
            }
        }

        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        /// <summary>The back key while the dialog shows: its key listener first, else it is cancelled when cancelable.</summary>
        public virtual void OnBackPressed()
        {
            if (_keyListener != null && _keyListener.OnKey(this, Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back)))
            {
                return;
            }
            if (Cancelable)
            {
                Cancel();
            }
        }
    }

    public partial class AlertDialog : Dialog
    {
        public AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AlertDialog(Android.Content.Context context) : base(context)
        {
        }
    }

    public partial class TimePickerDialog : AlertDialog
    {
        public TimePickerDialog(Android.Content.Context context) : base(context)
        {
        }

        public partial class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }

            public int Minute { get; }
        }
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }
}
