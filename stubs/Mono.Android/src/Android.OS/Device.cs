// Stand-in for Android.OS device facts and services: Build, Environment, Process, SystemClock, Debug, PowerManager, Vibrator (Mono.Android); members the app calls only.
using System;
using System.Collections.Generic;
using Android.App;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        JellyBeanMr1 = 17,
        Lollipop = 21,
        M = 23,
        NMr1 = 25,
        O = 26,
        Q = 29,
    }

    /// <summary>The device: a generic Android 10 (API 29) phone.</summary>
    public static partial class Build
    {
        public static string Model => "AndroidHost";

        public static string Serial => "unknown";

        public static string GetSerial() => Serial;

        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;

            public static string Release => "10";
        }
    }

    /// <summary>Shared storage: folders below the app's data folder.</summary>
    public static partial class Environment
    {
        public const string DirectoryDocuments = "Documents";

        public const string DirectoryPictures = "Pictures";

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var path = System.IO.Path.Combine(ActivityHost.DataDirectory, "sdcard");
                System.IO.Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
    }

    public static partial class Process
    {
        public static int MyPid() => System.Environment.ProcessId;
    }

    public static partial class SystemClock
    {
        /// <summary>Milliseconds since the system started.</summary>
        public static long ElapsedRealtime() => System.Environment.TickCount64;
    }

    public static partial class Debug
    {
        public static void GetMemoryInfo(MemoryInfo memoryInfo)
        {
            memoryInfo.Fill();
        }

        public partial class MemoryInfo : Java.Lang.Object
        {
            /// <summary>Proportional set size, in kB.</summary>
            public int TotalPss { get; set; }

            /// <summary>Private dirty pages, in kB.</summary>
            public int TotalPrivateDirty { get; set; }

            internal void Fill()
            {
                using (var process = System.Diagnostics.Process.GetCurrentProcess())
                {
                    TotalPss = (int)(process.WorkingSet64 / 1024);
                    TotalPrivateDirty = (int)(process.PrivateMemorySize64 / 1024);
                }
            }
        }
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1,
    }

    public partial class PowerManager : Java.Lang.Object
    {
        internal PowerManager()
        {
        }

        public bool IsDeviceIdleMode => false;

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(tag);

        /// <summary>Keeps the device awake while held; counts its holders.</summary>
        public sealed partial class WakeLock : Java.Lang.Object
        {
            private int _count;

            internal WakeLock(string tag)
            {
                Tag = tag;
            }

            public string Tag { get; }

            public void Acquire() => _count++;

            public void Acquire(long timeout) => _count++;

            public void Release()
            {
                if (_count > 0)
                {
                    _count--;
                }
            }
        }
    }

    public partial class VibrationEffect : Java.Lang.Object
    {
        private VibrationEffect(long milliseconds, int amplitude)
        {
            Milliseconds = milliseconds;
            Amplitude = amplitude;
        }

        public long Milliseconds { get; }

        public int Amplitude { get; }

        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude) => new VibrationEffect(milliseconds, amplitude);
    }

    /// <summary>Records each vibration so that the runner can show it.</summary>
    public partial class Vibrator : Java.Lang.Object
    {
        internal Vibrator()
        {
        }

        public List<long> Vibrations { get; } = new List<long>();

        public void Vibrate(long milliseconds) => Vibrations.Add(milliseconds);

        public void Vibrate(VibrationEffect effect) => Vibrations.Add(effect.Milliseconds);

        /// <summary>Vibrates by a pattern of off/on durations (the on durations are recorded); repeat -1 plays it once.</summary>
        public void Vibrate(long[] pattern, int repeat)
        {
            for (int i = 1; i < pattern.Length; i += 2)
            {
                Vibrations.Add(pattern[i]);
            }
        }
    }

    public enum ParcelFileMode
    {
        WriteOnly = 536870912,
        ReadWrite = 805306368,
        Create = 134217728,
        Truncate = 67108864,
    }

    /// <summary>An open file handed between processes: here a path and its stream.</summary>
    public partial class ParcelFileDescriptor : Java.Lang.Object
    {
        private ParcelFileDescriptor(Java.IO.File file, ParcelFileMode mode)
        {
            File = file;
            Mode = mode;
        }

        public Java.IO.File File { get; }

        public ParcelFileMode Mode { get; }

        /// <summary>The descriptor: the file's path (the app hands it to streams).</summary>
        public Java.IO.FileDescriptor FileDescriptor => new Java.IO.FileDescriptor(OpenStream());

        public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode) => new ParcelFileDescriptor(file, mode);

        /// <summary>Opens the file as a stream for the mode it was opened with.</summary>
        public System.IO.Stream OpenStream()
        {
            return (Mode & ParcelFileMode.WriteOnly) != 0
                ? new System.IO.FileStream(File.Path, (Mode & ParcelFileMode.Truncate) != 0 ? System.IO.FileMode.Create : System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite)
                : new System.IO.FileStream(File.Path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        }
    }
}
