// Stand-in for Android.Media (Mono.Android): audio attributes, the default ringtone, and a SoundPool that records what it played for the host runner.
using System.Collections.Generic;

namespace Android.Media
{
    public enum AudioContentType
    {
        Sonification = 4,
    }

    public enum AudioUsageKind
    {
        Notification = 5,
    }

    public enum Stream
    {
        Notification = 5,
    }

    public enum RingtoneType
    {
        Notification = 2,
        Alarm = 4,
    }

    public sealed partial class AudioAttributes : Java.Lang.Object
    {
        private AudioAttributes(AudioUsageKind usage, AudioContentType contentType)
        {
            Usage = usage;
            ContentType = contentType;
        }

        public AudioUsageKind Usage { get; }

        public AudioContentType ContentType { get; }

        public partial class Builder : Java.Lang.Object
        {
            private AudioUsageKind _usage;
            private AudioContentType _contentType;

            public Builder()
            {
            }

            public virtual Builder SetUsage(AudioUsageKind usage)
            {
                _usage = usage;
                return this;
            }

            public virtual Builder SetContentType(AudioContentType contentType)
            {
                _contentType = contentType;
                return this;
            }

            public virtual AudioAttributes Build() => new AudioAttributes(_usage, _contentType);
        }
    }

    public partial class RingtoneManager : Java.Lang.Object
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) =>
            Android.Net.Uri.Parse(type == RingtoneType.Notification ? "content://settings/system/notification_sound"
                : type == RingtoneType.Alarm ? "content://settings/system/alarm_alert" : "content://settings/system/ringtone");
    }

    public partial class SoundPool : Java.Lang.Object
    {
        private readonly Dictionary<int, int> _sounds = new Dictionary<int, int>();
        private int _nextStream;
        private bool _released;

        public SoundPool(int maxStreams, Stream streamType, int srcQuality)
        {
        }

        /// <summary>Host output: the raw resource ids of the sounds played, in order.</summary>
        public static IList<int> Played { get; } = new List<int>();

        public virtual int Load(Android.Content.Context context, int resId, int priority)
        {
            lock (_sounds)
            {
                var soundId = _sounds.Count + 1;
                _sounds[soundId] = resId;
                return soundId;
            }
        }

        public virtual int Play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
        {
            lock (_sounds)
            {
                if (_released || !_sounds.TryGetValue(soundID, out var resId))
                {
                    return 0;
                }

                lock (Played)
                {
                    Played.Add(resId);
                }

                return ++_nextStream;
            }
        }

        public virtual void Release()
        {
            lock (_sounds)
            {
                _released = true;
                _sounds.Clear();
            }
        }

        public partial class Builder : Java.Lang.Object
        {
            public Builder()
            {
            }

            public virtual Builder SetAudioAttributes(AudioAttributes attributes) => this;

            public virtual SoundPool Build() => new SoundPool(1, Stream.Notification, 0);
        }
    }
}
