// Stand-in for Android.OS basics: Bundle, Handler, Looper, Message, Parcel, IParcelable (Mono.Android); members the app and the bindings call only.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Runtime;

namespace Android.OS
{
    /// <summary>A map of named values, kept as given.</summary>
    public sealed partial class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        internal Bundle(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool IsEmpty => _values.Count == 0;

        internal IEnumerable<string> Keys => _values.Keys;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        /// <summary>The raw value under <paramref name="key"/>, of whatever type it was put with.</summary>
        public object GetValue(string key) => _values.TryGetValue(key, out var value) ? value : null;

        internal void Put(string key, object value) => _values[key] = value;

        public void PutParcelable(string key, IParcelable value) => Put(key, value);

        public void PutStringArrayList(string key, IList<string> value) => Put(key, value?.ToList());

        public string GetString(string key) => GetValue(key) as string;

        public int GetInt(string key, int defaultValue = 0) => GetValue(key) is int value ? value : defaultValue;

        public bool GetBoolean(string key, bool defaultValue = false) => GetValue(key) is bool value ? value : defaultValue;

        public double GetDouble(string key, double defaultValue = 0) => GetValue(key) is double value ? value : GetValue(key) is float single ? single : defaultValue;

        public Java.Lang.Object GetParcelable(string key) => GetValue(key) as Java.Lang.Object;

        public IParcelable[] GetParcelableArray(string key) => GetValue(key) as IParcelable[];

        public IList<IParcelable> GetParcelableArrayList(string key) => GetValue(key) as IList<IParcelable>;

        public IList<string> GetStringArrayList(string key) => GetValue(key) is IEnumerable<string> values ? values.ToList() : null;
    }

    /// <summary>Runs messages and actions on the thread of its looper (the UI thread: through <see cref="ActivityHost.Current"/>).</summary>
    public partial class Handler : Java.Lang.Object
    {
        public Handler()
        {
            Looper = Looper.MainLooper;
        }

        public Handler(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Looper = Looper.MainLooper;
        }

        public Handler(Looper looper)
        {
            Looper = looper ?? Looper.MainLooper;
        }

        public Looper Looper { get; }

        public bool PostDelayed(Action action, long delayMillis)
        {
            ActivityHost.Current.Post(action, delayMillis);
            return true;
        }

        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) => PostDelayed(r.Run, delayMillis);

        public bool SendMessage(Message msg) => SendMessageDelayed(msg, 0);

        public bool SendMessageDelayed(Message msg, long delayMillis)
        {
            msg.Target = this;
            ActivityHost.Current.Post(() => DispatchMessage(msg), delayMillis);
            return true;
        }

        public virtual void DispatchMessage(Message msg)
        {
            HandleMessage(msg);
        }

        public virtual void HandleMessage(Message msg)
        {
        }
    }

    public sealed partial class Looper : Java.Lang.Object
    {
        private Looper()
        {
        }

        internal Looper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The UI thread's looper.</summary>
        public static Looper MainLooper { get; } = new Looper();
    }

    public sealed partial class Message : Java.Lang.Object
    {
        public Message()
        {
        }

        public Java.Lang.Object Obj { get; set; }

        public Handler Target { get; set; }
    }

    public partial interface IParcelable : Android.Runtime.IJavaObject
    {
        int DescribeContents();

        void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
    }

    public partial interface IParcelableCreator : Android.Runtime.IJavaObject
    {
        Java.Lang.Object CreateFromParcel(Parcel source);

        Java.Lang.Object[] NewArray(int size);
    }

    [Flags]
    public enum ParcelableWriteFlags
    {
    }

    /// <summary>A sequence of values written and read back in the same order.</summary>
    public sealed partial class Parcel : Java.Lang.Object
    {
        private readonly List<object> _values = new List<object>();

        private int _position;

        private Parcel()
        {
        }

        public void WriteInt(int value) => _values.Add(value);

        public void WriteDouble(double value) => _values.Add(value);

        public void WriteString(string value) => _values.Add(value);

        public int ReadInt() => (int)Next();

        public double ReadDouble() => (double)Next();

        public string ReadString() => (string)Next();

        private object Next() => _values[_position++];
    }

    public partial interface IBinder : Android.Runtime.IJavaObject
    {
    }

    /// <summary>Cancels a running operation.</summary>
    public sealed partial class CancellationSignal : Java.Lang.Object
    {
    }

    /// <summary>Runs RunInBackground on a worker thread, then OnPostExecute on the UI thread.</summary>
    public abstract partial class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
    {
        protected AsyncTask()
        {
        }

        protected abstract TResult RunInBackground(params TParams[] @params);

        protected virtual void OnPreExecute()
        {
        }

        protected virtual void OnPostExecute(TResult result)
        {
        }

        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            OnPreExecute();
            System.Threading.Tasks.Task.Run(() =>
            {
                var result = RunInBackground(@params);
                ActivityHost.Current.RunOnUiThread(() => OnPostExecute(result));
            });
            return this;
        }
    }
}
