// Stand-in for the Android Context family and component base classes (Mono.Android); members the app and the bindings call only.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>
    /// The app's view of its environment. Every path points into <see cref="ActivityHost.DataDirectory"/>;
    /// starting activities and services and (un)registering receivers go to <see cref="ActivityHost.Current"/>.
    /// </summary>
    public abstract partial class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string AlarmService = "alarm";
        public const string AudioService = "audio";
        public const string BluetoothService = "bluetooth";
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string PrintService = "print";
        public const string RestrictionsService = "restrictions";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";
        public const string WindowService = "window";

        /// <summary>System service name → type of the service, created once with its parameterless constructor.</summary>
        private static readonly Dictionary<string, string> ServiceTypes = new Dictionary<string, string>
        {
            { ActivityService, "Android.App.ActivityManager" },
            { AlarmService, "Android.App.AlarmManager" },
            { AudioService, "Android.Media.AudioManager" },
            { BluetoothService, "Android.Bluetooth.BluetoothManager" },
            { ConnectivityService, "Android.Net.ConnectivityManager" },
            { InputMethodService, "Android.Views.InputMethods.InputMethodManager" },
            { LocationService, "Android.Locations.LocationManager" },
            { NotificationService, "Android.App.NotificationManager" },
            { PowerService, "Android.OS.PowerManager" },
            { PrintService, "Android.Print.PrintManager" },
            { RestrictionsService, "Android.Content.RestrictionsManager" },
            { TelephonyService, "Android.Telephony.TelephonyManager" },
            { VibratorService, "Android.OS.Vibrator" },
            { WindowService, "Android.Views.WindowManager" },
        };

        private static readonly Dictionary<string, object> Services = new Dictionary<string, object>();

        private static readonly ContentResolver SharedContentResolver = new ContentResolver();

        private static readonly PackageManager SharedPackageManager = new PackageManager();

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Context ApplicationContext => Application.Context;

        public virtual ApplicationInfo ApplicationInfo => SharedPackageManager.GetPackageInfo(PackageName, 0).ApplicationInfo;

        public virtual AssetManager Assets => AssetManager.Shared;

        public virtual Resources Resources => Resources.Shared;

        public virtual Resources.Theme Theme => Resources.Shared.NewTheme();

        public virtual string PackageName => ActivityHost.PackageName;

        public virtual PackageManager PackageManager => SharedPackageManager;

        public virtual ContentResolver ContentResolver => SharedContentResolver;

        public virtual Java.IO.File FilesDir => Folder("files");

        public virtual Java.IO.File CacheDir => Folder("cache");

        public virtual Java.IO.File GetExternalFilesDir(string type) => Folder(string.IsNullOrEmpty(type) ? "external" : System.IO.Path.Combine("external", type));

        public virtual Java.IO.File GetFileStreamPath(string name) => new Java.IO.File(FilesDir, name);

        public virtual Stream OpenFileInput(string name) => new FileStream(GetFileStreamPath(name).Path, FileMode.Open, FileAccess.Read);

        public virtual Stream OpenFileOutput(string name, FileCreationMode mode)
        {
            var fileMode = (mode & FileCreationMode.Append) != 0 ? FileMode.Append : FileMode.Create;
            return new FileStream(GetFileStreamPath(name).Path, fileMode, FileAccess.Write);
        }

        /// <summary>The named system service, one instance for the process; null for a service this stand-in does not have.</summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            if (name == LayoutInflaterService)
            {
                return new Android.Views.LayoutInflater(this);
            }
            lock (Services)
            {
                if (!Services.TryGetValue(name, out var service))
                {
                    Type type = ServiceTypes.TryGetValue(name, out var typeName) ? typeof(Context).Assembly.GetType(typeName) : null;
                    // a device stand-in that the host runner feeds keeps its one instance in a static Default
                    var shared = type?.GetProperty("Default", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    service = type == null ? null : shared != null ? shared.GetValue(null) : Activator.CreateInstance(type, true);
                    Services[name] = service;
                }
                return service as Java.Lang.Object;
            }
        }

        public virtual void StartActivity(Intent intent)
        {
            ActivityHost.Current.StartActivity(this, intent, -1);
        }

        public virtual void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public virtual ComponentName StartService(Intent service)
        {
            ActivityHost.Current.StartService(this, service);
            return service.Component;
        }

        public virtual ComponentName StartForegroundService(Intent service) => StartService(service);

        public virtual bool StopService(Intent name) => ActivityHost.Current.StopService(this, name);

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            ActivityHost.Current.RegisterReceiver(receiver, filter);
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            ActivityHost.Current.UnregisterReceiver(receiver);
        }

        private static Java.IO.File Folder(string name)
        {
            var path = System.IO.Path.Combine(ActivityHost.DataDirectory, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    /// <summary>A context that hands its work to a base context when it has one.</summary>
    public partial class ContextWrapper : Context
    {
        private Context _base;

        public ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ContextWrapper(Android.Content.Context @base)
        {
            _base = @base;
        }

        protected ContextWrapper()
        {
        }

        public Context BaseContext => _base ?? this;

        public override Context ApplicationContext => _base != null ? _base.ApplicationContext : base.ApplicationContext;

        public override Resources Resources => _base != null ? _base.Resources : base.Resources;

        public override Java.Lang.Object GetSystemService(string name) => _base != null ? _base.GetSystemService(name) : base.GetSystemService(name);
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver()
        {
        }

        protected BroadcastReceiver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract void OnReceive(Context context, Intent intent);
    }

    [Flags]
    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768,
    }

    public enum TrimMemory
    {
    }

    public sealed partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type)
        {
            PackageName = context?.PackageName;
            ClassName = type.FullName;
            Type = type;
        }

        /// <summary>A component of another package (a program of the phone): no managed class here.</summary>
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public string PackageName { get; }

        public string ClassName { get; }

        /// <summary>The component's managed class.</summary>
        public Type Type { get; }
    }

    public partial class RestrictionsManager : Java.Lang.Object
    {
        internal RestrictionsManager()
        {
        }

        /// <summary>The managed configuration an administrator set: none here.</summary>
        public Android.OS.Bundle ApplicationRestrictions { get; } = new Android.OS.Bundle();
    }
}
