// Stand-in for Android.Content.Intent, IntentFilter, ActivityFlags and ClipData (Mono.Android); members the app calls only.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>A request to start a component or a broadcast: action, data, type, categories, flags and extras, all kept as given.</summary>
    public partial class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionProxyChange = "android.intent.action.PROXY_CHANGE";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly List<string> _categories = new List<string>();

        private Bundle _extras;

        public Intent()
        {
        }

        public Intent(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string Type { get; set; }

        public ActivityFlags Flags { get; set; }

        public ComponentName Component { get; set; }

        public ClipData ClipData { get; set; }

        /// <summary>The extras, or null when none were put (as on Android).</summary>
        public Bundle Extras => _extras;

        private Bundle Bundle => _extras ?? (_extras = new Bundle());

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            if (!_categories.Contains(category))
            {
                _categories.Add(category);
            }
            return this;
        }

        public bool HasCategory(string category) => _categories.Contains(category);

        /// <summary>The activity that would take this intent: its own component, else the one the system finds for it (null when none).</summary>
        public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm) => Android.App.ActivityHost.Current.ResolveActivity(this);

        /// <summary>A copy of this intent with the extras of <paramref name="other"/> added, and its action where this has none (Java's fillIn, as a PendingIntent sends it).</summary>
        internal Intent FilledIn(Intent other)
        {
            var copy = new Intent(Action ?? other?.Action, Data) { Type = Type, Flags = Flags, Component = Component, ClipData = ClipData };
            copy._categories.AddRange(_categories);
            foreach (var extras in new[] { _extras, other?._extras })
            {
                foreach (var key in extras?.Keys ?? Enumerable.Empty<string>())
                {
                    copy.Put(key, extras.GetValue(key));
                }
            }
            return copy;
        }

        /// <summary>The categories it was given.</summary>
        public ICollection<string> Categories => _categories;

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public Intent PutExtra(string name, bool value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, double value) => Put(name, value);

        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        public Intent PutExtra(string name, IParcelable[] value) => Put(name, value);

        /// <summary>Any other value (a Locale, a serializable object).</summary>
        public Intent PutExtra(string name, object value) => Put(name, value);

        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) => Put(name, value?.ToList());

        public Intent PutStringArrayListExtra(string name, IList<string> value) => Put(name, value?.ToList());

        public string GetStringExtra(string name) => _extras?.GetString(name);

        public bool GetBooleanExtra(string name, bool defaultValue) => _extras != null ? _extras.GetBoolean(name, defaultValue) : defaultValue;

        public int GetIntExtra(string name, int defaultValue) => _extras != null ? _extras.GetInt(name, defaultValue) : defaultValue;

        public double GetDoubleExtra(string name, double defaultValue) => _extras != null ? _extras.GetDouble(name, defaultValue) : defaultValue;

        public Java.Lang.Object GetParcelableExtra(string name) => _extras?.GetParcelable(name);

        public IParcelable[] GetParcelableArrayExtra(string name) => _extras?.GetParcelableArray(name);

        public IList<IParcelable> GetParcelableArrayListExtra(string name) => _extras?.GetParcelableArrayList(name);

        public IList<string> GetStringArrayListExtra(string name) => _extras?.GetStringArrayList(name);

        private Intent Put(string name, object value)
        {
            Bundle.Put(name, value);
            return this;
        }

        public int DescribeContents() => 0;

        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteString(ToString());

        public override string ToString() => $"Intent {{ act={Action} dat={Data} cmp={Component?.ClassName} }}";
    }

    /// <summary>The actions (and data types) a receiver takes.</summary>
    public partial class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> _actions = new List<string>();

        private readonly List<string> _dataTypes = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            AddAction(action);
        }

        public void AddAction(string action)
        {
            _actions.Add(action);
        }

        public void AddDataType(string type)
        {
            _dataTypes.Add(type);
        }

        public bool HasAction(string action) => _actions.Contains(action);
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        SingleTop = 536870912,
        NewTask = 268435456,
        ClearTop = 67108864,
    }

    public partial class ClipData : Java.Lang.Object
    {
        private ClipData(string label, Android.Net.Uri uri)
        {
            Label = label;
            Uri = uri;
        }

        public string Label { get; }

        public Android.Net.Uri Uri { get; }

        public static ClipData NewRawUri(string label, Android.Net.Uri uri) => new ClipData(label, uri);
    }

    public partial interface IDialogInterface : Android.Runtime.IJavaObject
    {
    }

    public partial interface IDialogInterfaceOnCancelListener : Android.Runtime.IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public partial interface IDialogInterfaceOnKeyListener : Android.Runtime.IJavaObject
    {
        bool OnKey(IDialogInterface dialog, Android.Views.Keycode keyCode, Android.Views.KeyEvent e);
    }
}
