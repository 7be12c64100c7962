// Stand-in for the java.util classes the app and the bindings name (Mono.Android): Calendar, Date, Locale, Timer, TimerTask, UUID, HashSet, EnumSet.
using System;
using System.Globalization;
using Android.Runtime;

namespace Java.Util
{
    [Register("java/util/Date", DoNotGenerateAcw = true)]
    public partial class Date : Java.Lang.Object
    {
        public Date(long date)
        {
            Time = date;
        }

        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public long Time { get; set; }
    }

    [Register("java/util/Calendar", DoNotGenerateAcw = true)]
    public partial class Calendar : Java.Lang.Object
    {
        DateTime local;

        Calendar(DateTime local)
        {
            this.local = local;
        }

        /// <summary>A calendar in the default time zone, set to now.</summary>
        public static Calendar Instance => new Calendar(DateTime.Now);

        /// <summary>Sets the fields; the month counts from 0, and the seconds stay as they were.</summary>
        public void Set(int year, int month, int date, int hourOfDay, int minute)
        {
            local = new DateTime(year, 1, 1, hourOfDay, minute, local.Second, local.Millisecond, DateTimeKind.Local).AddMonths(month).AddDays(date - 1);
        }

        public long TimeInMillis
        {
            get => new DateTimeOffset(local).ToUnixTimeMilliseconds();
            set => local = DateTimeOffset.FromUnixTimeMilliseconds(value).LocalDateTime;
        }
    }

    [Register("java/util/Locale", DoNotGenerateAcw = true)]
    public sealed partial class Locale : Java.Lang.Object
    {
        readonly string name;

        Locale(string name)
        {
            this.name = name;
        }

        /// <summary>The default locale: the host's culture, as language_COUNTRY.</summary>
        public static Locale Default => new Locale(CultureInfo.CurrentCulture.Name.Length == 0 ? "en_US" : CultureInfo.CurrentCulture.Name.Replace('-', '_'));

        public override string ToString() => name;
    }

    [Register("java/util/TimerTask", DoNotGenerateAcw = true)]
    public abstract partial class TimerTask : Java.Lang.Object, Java.Lang.IRunnable
    {
        protected TimerTask()
        {
        }

        public abstract void Run();
    }

    /// <summary>Runs timer tasks on a background thread, as java.util.Timer does.</summary>
    [Register("java/util/Timer", DoNotGenerateAcw = true)]
    public partial class Timer : Java.Lang.Object
    {
        readonly System.Collections.Generic.List<System.Threading.Timer> scheduled = new System.Collections.Generic.List<System.Threading.Timer>();

        public Timer()
        {
        }

        public void ScheduleAtFixedRate(TimerTask task, long delay, long period)
        {
            lock (scheduled)
                scheduled.Add(new System.Threading.Timer(_ => task.Run(), null, delay, period));
        }

        public void Cancel()
        {
            lock (scheduled)
            {
                scheduled.ForEach(t => t.Dispose());
                scheduled.Clear();
            }
        }
    }

    [Register("java/util/UUID", DoNotGenerateAcw = true)]
    public sealed partial class UUID : Java.Lang.Object
    {
        readonly Guid value;

        UUID(Guid value)
        {
            this.value = value;
        }

        public static UUID FromString(string name) =>
            Guid.TryParse(name, out var value) ? new UUID(value) : throw new Java.Lang.IllegalArgumentException("Invalid UUID string: " + name);

        public override string ToString() => value.ToString("D");

        public override bool Equals(object obj) => obj is UUID other && other.value == value;

        public override int GetHashCode() => value.GetHashCode();
    }

    [Register("java/util/HashSet", DoNotGenerateAcw = true)]
    public partial class HashSet : Java.Lang.Object
    {
        public HashSet(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    [Register("java/util/EnumSet", DoNotGenerateAcw = true)]
    public abstract partial class EnumSet : Java.Lang.Object
    {
        protected EnumSet(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
