// Stand-in for Android.App system services and their values: ActivityManager, AlarmManager, notifications, PendingIntent, fragments (Mono.Android); members the app calls only.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>Memory figures of this process (the host's own).</summary>
    public partial class ActivityManager : Java.Lang.Object
    {
        internal ActivityManager()
        {
        }

        public void GetMemoryInfo(MemoryInfo outInfo)
        {
            var info = GC.GetGCMemoryInfo();
            outInfo.TotalMem = info.TotalAvailableMemoryBytes;
            outInfo.AvailMem = Math.Max(0, info.TotalAvailableMemoryBytes - info.MemoryLoadBytes);
            outInfo.Threshold = info.TotalAvailableMemoryBytes / 10;
            outInfo.LowMemory = outInfo.AvailMem < outInfo.Threshold;
        }

        public Debug.MemoryInfo[] GetProcessMemoryInfo(int[] pids)
        {
            var infos = new Debug.MemoryInfo[pids.Length];
            for (int i = 0; i < pids.Length; i++)
            {
                infos[i] = new Debug.MemoryInfo();
                Debug.GetMemoryInfo(infos[i]);
            }
            return infos;
        }

        public partial class MemoryInfo : Java.Lang.Object
        {
            public long AvailMem { get; set; }

            public long TotalMem { get; set; }

            public long Threshold { get; set; }

            public bool LowMemory { get; set; }
        }
    }

    public enum AlarmType
    {
        ElapsedRealtimeWakeup = 2,
    }

    /// <summary>Keeps the alarms set (<see cref="Alarms"/>); each is sent on the UI thread when due, unless cancelled or set again first.</summary>
    public partial class AlarmManager : Java.Lang.Object
    {
        internal AlarmManager()
        {
        }

        public List<Alarm> Alarms { get; } = new List<Alarm>();

        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(type, triggerAtMillis, operation);

        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(type, triggerAtMillis, operation);

        public void Cancel(PendingIntent operation)
        {
            lock (Alarms)
            {
                Alarms.RemoveAll(alarm => alarm.Operation.Equals(operation));
            }
        }

        private void Add(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            var alarm = new Alarm(type, triggerAtMillis, operation);
            lock (Alarms)
            {
                Alarms.RemoveAll(a => a.Operation.Equals(operation));
                Alarms.Add(alarm);
            }
            ActivityHost.Current.Post(() =>
            {
                bool due;
                lock (Alarms)
                {
                    due = Alarms.Remove(alarm);
                }
                if (due)
                {
                    operation.Send();
                }
            }, Math.Max(0, triggerAtMillis - SystemClock.ElapsedRealtime()));
        }

        public sealed class Alarm
        {
            internal Alarm(AlarmType type, long triggerAtMillis, PendingIntent operation)
            {
                Type = type;
                TriggerAtMillis = triggerAtMillis;
                Operation = operation;
            }

            public AlarmType Type { get; }

            public long TriggerAtMillis { get; }

            public PendingIntent Operation { get; }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
        Immutable = 67108864,
    }

    /// <summary>An intent to be sent later, by an alarm, a notification or a location client.</summary>
    public sealed partial class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Context context, int requestCode, Intent intent, bool broadcast)
        {
            Context = context;
            RequestCode = requestCode;
            Intent = intent;
            IsBroadcast = broadcast;
        }

        public Context Context { get; }

        public int RequestCode { get; }

        public Intent Intent { get; }

        public bool IsBroadcast { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent, false);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent, true);

        /// <summary>Sends the intent: a broadcast to its receivers, or a start of the activity.</summary>
        public void Send() => Send(Context, 0, null);

        /// <summary>Sends the intent with the extras of <paramref name="intent"/> filled in (what a location client or the system adds).</summary>
        public void Send(Context context, int code, Intent intent)
        {
            var filled = Intent.FilledIn(intent);
            if (IsBroadcast)
            {
                ActivityHost.Current.SendBroadcast(Context, filled);
            }
            else
            {
                ActivityHost.Current.StartActivity(Context, filled, -1);
            }
        }

        public override bool Equals(object obj) => obj is PendingIntent other && other.RequestCode == RequestCode && other.IsBroadcast == IsBroadcast
            && other.Intent?.Component?.ClassName == Intent?.Component?.ClassName && other.Intent?.Action == Intent?.Action;

        public override int GetHashCode() => RequestCode;
    }

    public enum NotificationImportance
    {
        Low = 2,
        High = 4,
    }

    /// <summary>A notification as built: its texts, icon, channel and intent.</summary>
    public partial class Notification : Java.Lang.Object
    {
        public string ChannelId { get; set; }

        public string ContentTitle { get; set; }

        public string ContentText { get; set; }

        public int SmallIcon { get; set; }

        public PendingIntent ContentIntent { get; set; }

        public string Group { get; set; }

        public bool Ongoing { get; set; }

        public bool AutoCancel { get; set; }

        public int Color { get; set; }

        public int Priority { get; set; }

        public Android.Net.Uri Sound { get; set; }

        public partial class Builder : Java.Lang.Object
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            public Builder SetChannelId(string channelId) => Set(() => _notification.ChannelId = channelId);

            public Builder SetContentTitle(string title) => Set(() => _notification.ContentTitle = title);

            public Builder SetContentText(string text) => Set(() => _notification.ContentText = text);

            public Builder SetSmallIcon(int icon) => Set(() => _notification.SmallIcon = icon);

            public Builder SetContentIntent(PendingIntent intent) => Set(() => _notification.ContentIntent = intent);

            public Builder SetGroup(string groupKey) => Set(() => _notification.Group = groupKey);

            public Builder SetOngoing(bool ongoing) => Set(() => _notification.Ongoing = ongoing);

            public Builder SetAutoCancel(bool autoCancel) => Set(() => _notification.AutoCancel = autoCancel);

            public Builder SetColor(int argb) => Set(() => _notification.Color = argb);

            public Notification Build() => _notification;

            private Builder Set(Action set)
            {
                set();
                return this;
            }
        }
    }

    public partial class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; set; }

        public NotificationImportance Importance { get; set; }

        public string Description { get; set; }
    }

    /// <summary>Keeps the channels and the notifications posted (by id) so that the runner can show them.</summary>
    public partial class NotificationManager : Java.Lang.Object
    {
        private readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        internal NotificationManager()
        {
        }

        public Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_channels)
            {
                _channels[channel.Id] = channel;
            }
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (_channels)
            {
                return _channels.TryGetValue(channelId, out var channel) ? channel : null;
            }
        }

        public void Notify(int id, Notification notification)
        {
            lock (Notifications)
            {
                Notifications[id] = notification;
            }
        }

        public void Cancel(int id)
        {
            lock (Notifications)
            {
                Notifications.Remove(id);
            }
        }
    }

    /// <summary>A part of an activity's screen; its view is made by OnCreateView when a transaction adds it.</summary>
    public partial class Fragment : Java.Lang.Object
    {
        public Fragment()
        {
        }

        public Activity Activity { get; internal set; }

        public Bundle Arguments { get; set; }

        public string Tag { get; internal set; }

        public View View { get; internal set; }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnResume()
        {
        }
    }

    public partial class FragmentManager : Java.Lang.Object
    {
        private readonly List<Fragment> _fragments = new List<Fragment>();

        internal FragmentManager(Activity activity)
        {
            Activity = activity;
        }

        internal Activity Activity { get; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => _fragments.Find(fragment => fragment.Tag == tag);

        public T FindFragmentByTag<T>(string tag) where T : Fragment => FindFragmentByTag(tag) as T;

        internal void Add(int containerViewId, Fragment fragment, string tag)
        {
            fragment.Activity = Activity;
            fragment.Tag = tag;
            _fragments.Add(fragment);
            fragment.OnCreate(null);
            var container = Activity.FindViewById(containerViewId) as ViewGroup;
            fragment.View = fragment.OnCreateView(LayoutInflater.From(Activity), container, null);
            if (fragment.View != null)
            {
                container?.AddView(fragment.View);
            }
            fragment.OnResume();
        }
    }

    public partial class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;

        private readonly List<Action> _operations = new List<Action>();

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            _operations.Add(() => _manager.Add(containerViewId, fragment, tag));
            return this;
        }

        public int Commit()
        {
            ActivityHost.Current.RunOnUiThread(() => _operations.ForEach(operation => operation()));
            return 0;
        }
    }
}
