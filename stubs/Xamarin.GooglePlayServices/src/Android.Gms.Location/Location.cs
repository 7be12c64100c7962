// Stand-in for Android.Gms.Location (Xamarin.GooglePlayServices): the fused location provider and activity recognition; the host runner pushes fixes and transitions, and gets back the pending intents to send with their fill-in intents.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Tasks;
using DeviceLocation = Android.Locations.Location;

namespace Android.Gms.Location
{
    public static partial class LocationServices
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => FusedLocationProviderClient.Device;
    }

    public partial class FusedLocationProviderClient : Java.Lang.Object
    {
        private static readonly Dictionary<PendingIntent, LocationRequest> Requests = new Dictionary<PendingIntent, LocationRequest>();
        private static DeviceLocation _last;

        private FusedLocationProviderClient()
        {
        }

        internal static FusedLocationProviderClient Device { get; } = new FusedLocationProviderClient();

        /// <summary>Host input: the device gets a fix. It becomes the last location, and each pending intent registered for updates is returned with the fill-in intent that carries it as a LocationResult, for the runner to send.</summary>
        public static IList<KeyValuePair<PendingIntent, Intent>> PushLocation(DeviceLocation fix)
        {
            lock (Requests)
            {
                _last = fix;
                return Requests.Keys.Select(p => new KeyValuePair<PendingIntent, Intent>(p, LocationResult.Create(new List<DeviceLocation> { fix }).AttachTo(new Intent()))).ToList();
            }
        }

        public virtual Task LastLocation
        {
            get
            {
                lock (Requests)
                {
                    return new Task(_last);
                }
            }
        }

        public virtual Task RequestLocationUpdates(LocationRequest request, PendingIntent callbackIntent)
        {
            lock (Requests)
            {
                Requests[callbackIntent] = request;
            }

            return new Task(null);
        }

        public virtual Task RemoveLocationUpdates(PendingIntent callbackIntent)
        {
            lock (Requests)
            {
                Requests.Remove(callbackIntent);
            }

            return new Task(null);
        }
    }

    public sealed partial class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public const int PriorityBalancedPowerAccuracy = 102;

        private LocationRequest()
        {
        }

        public long Interval { get; private set; } = 3600000;

        public long MaxWaitTime { get; private set; }

        public int Priority { get; private set; } = PriorityBalancedPowerAccuracy;

        public float SmallestDisplacement { get; private set; }

        public static LocationRequest Create() => new LocationRequest();

        public LocationRequest SetInterval(long millis)
        {
            Interval = millis;
            return this;
        }

        public LocationRequest SetMaxWaitTime(long millis)
        {
            MaxWaitTime = millis;
            return this;
        }

        public LocationRequest SetPriority(int priority)
        {
            Priority = priority;
            return this;
        }

        public LocationRequest SetSmallestDisplacement(float smallestDisplacementMeters)
        {
            SmallestDisplacement = smallestDisplacementMeters;
            return this;
        }
    }

    /// <summary>Fixes delivered to a pending intent; they travel as an extra of the intent.</summary>
    public sealed partial class LocationResult : Java.Lang.Object
    {
        private const string Extra = "com.google.android.gms.location.EXTRA_LOCATION_RESULT";

        private LocationResult(IList<DeviceLocation> locations)
        {
            Locations = locations;
        }

        public IList<DeviceLocation> Locations { get; }

        public DeviceLocation LastLocation => Locations.LastOrDefault();

        public static LocationResult Create(IList<DeviceLocation> locations) => new LocationResult(locations);

        public static bool HasResult(Intent intent) => ExtractResult(intent) != null;

        public static LocationResult ExtractResult(Intent intent) => intent?.GetParcelableExtra(Extra) as LocationResult;

        internal Intent AttachTo(Intent intent) => intent.PutExtra(Extra, (object)this);
    }

    public static partial class ActivityRecognition
    {
        public static ActivityRecognitionClient GetClient(Context context) => ActivityRecognitionClient.Device;
    }

    public partial class ActivityRecognitionClient : Java.Lang.Object
    {
        private static readonly Dictionary<PendingIntent, ActivityTransitionRequest> Requests = new Dictionary<PendingIntent, ActivityTransitionRequest>();

        private ActivityRecognitionClient()
        {
        }

        internal static ActivityRecognitionClient Device { get; } = new ActivityRecognitionClient();

        /// <summary>Host input: the person starts or stops an activity (a DetectedActivity type, ActivityTransition.ActivityTransitionEnter or Exit). Each pending intent registered for that transition is returned with the fill-in intent carrying it, for the runner to send.</summary>
        public static IList<KeyValuePair<PendingIntent, Intent>> PushTransition(int activityType, int transitionType)
        {
            var transitionEvent = new ActivityTransitionEvent(activityType, transitionType, DateTime.UtcNow.Ticks * 100);
            lock (Requests)
            {
                return Requests
                    .Where(r => r.Value.Transitions.Any(t => t.ActivityType == activityType && t.TransitionType == transitionType))
                    .Select(r => new KeyValuePair<PendingIntent, Intent>(r.Key, new ActivityTransitionResult(new List<ActivityTransitionEvent> { transitionEvent }).AttachTo(new Intent())))
                    .ToList();
            }
        }

        public virtual Task RequestActivityTransitionUpdates(ActivityTransitionRequest activityTransitionRequest, PendingIntent pendingIntent)
        {
            lock (Requests)
            {
                Requests[pendingIntent] = activityTransitionRequest;
            }

            return new Task(null);
        }

        public virtual Task RemoveActivityTransitionUpdates(PendingIntent pendingIntent)
        {
            lock (Requests)
            {
                Requests.Remove(pendingIntent);
            }

            return new Task(null);
        }
    }

    public partial class DetectedActivity : Java.Lang.Object
    {
        public const int InVehicle = 0;
        public const int OnBicycle = 1;
        public const int OnFoot = 2;
        public const int Still = 3;
        public const int Walking = 7;
        public const int Running = 8;
    }

    public partial class ActivityTransition : Java.Lang.Object
    {
        public const int ActivityTransitionEnter = 0;
        public const int ActivityTransitionExit = 1;

        private ActivityTransition(int activityType, int transitionType)
        {
            ActivityType = activityType;
            TransitionType = transitionType;
        }

        public int ActivityType { get; }

        public int TransitionType { get; }

        public partial class Builder : Java.Lang.Object
        {
            private int _activityType = -1;
            private int _transitionType = -1;

            public Builder()
            {
            }

            public virtual Builder SetActivityType(int activityType)
            {
                _activityType = activityType;
                return this;
            }

            public virtual Builder SetActivityTransition(int activityTransition)
            {
                _transitionType = activityTransition;
                return this;
            }

            public virtual ActivityTransition Build()
            {
                if (_activityType < 0 || _transitionType < 0)
                {
                    throw new InvalidOperationException("Activity type and transition type must be set.");
                }

                return new ActivityTransition(_activityType, _transitionType);
            }
        }
    }

    public partial class ActivityTransitionRequest : Java.Lang.Object
    {
        public ActivityTransitionRequest(IList<ActivityTransition> transitions)
        {
            Transitions = transitions.ToList();
        }

        public IList<ActivityTransition> Transitions { get; }
    }

    public partial class ActivityTransitionEvent : Java.Lang.Object
    {
        public ActivityTransitionEvent(int activityType, int transitionType, long elapsedRealTimeNanos)
        {
            ActivityType = activityType;
            TransitionType = transitionType;
            ElapsedRealTimeNanos = elapsedRealTimeNanos;
        }

        public int ActivityType { get; }

        public int TransitionType { get; }

        public long ElapsedRealTimeNanos { get; }
    }

    /// <summary>Transitions delivered to a pending intent; they travel as an extra of the intent.</summary>
    public partial class ActivityTransitionResult : Java.Lang.Object
    {
        private const string Extra = "com.google.android.location.internal.EXTRA_ACTIVITY_TRANSITION_RESULT";

        public ActivityTransitionResult(IList<ActivityTransitionEvent> transitionEvents)
        {
            TransitionEvents = transitionEvents;
        }

        public IList<ActivityTransitionEvent> TransitionEvents { get; }

        public static bool HasResult(Intent intent) => ExtractResult(intent) != null;

        public static ActivityTransitionResult ExtractResult(Intent intent) => intent?.GetParcelableExtra(Extra) as ActivityTransitionResult;

        internal Intent AttachTo(Intent intent) => intent.PutExtra(Extra, (object)this);
    }
}
