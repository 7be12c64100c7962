/*
 * Turns Android activity-recognition transitions into the motion state held by BaseMotionService.
 * The constructor builds a fixed list of enter and exit transitions for six activity types. Start
 * creates a broadcast PendingIntent and a TransitionsReceiver once, and on API 29 and above it
 * checks the physical-activity permission. EnableActivityTransitions then registers the receiver
 * on the current activity and asks the activity-recognition client to deliver transitions to that
 * PendingIntent. Incoming batches reach EventDetected, which maps the first enter transition onto
 * CurrentMotionType and IsStationary. Pause and Resume drop and re-add the registration only while
 * _serviceStarted holds; Stop also clears that flag and resets the motion type.
 */
using System.Collections.Generic;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Motion;
using Smartphone.Core.Framework;
using Android.Gms.Location;
using Smartphone.App.Android.Business.Android.BroadcastReceivers;
using ActivityTransition = Android.Gms.Location.ActivityTransition;
using Application = Android.App.Application;

namespace Smartphone.App.Android.Business.Android.Services
{
    public class AndroidMotionService : BaseMotionService
    {
        public AndroidMotionService() 
        {
            // The list ends up with twelve entries, an enter and an exit for each of Walking,
            // OnFoot, Running, Still, InVehicle and OnBicycle, and it is passed whole into every
            // ActivityTransitionRequest built by EnableActivityTransitions.
            _activityTransitions = new List<ActivityTransition>();

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.Walking)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionEnter)
                    .Build());

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.Walking)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionExit)
                    .Build());

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.OnFoot)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionEnter)
                    .Build());

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.OnFoot)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionExit)
                    .Build());

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.Running)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionEnter)
                    .Build());

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.Running)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionExit)
                    .Build());

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.Still)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionEnter)
                    .Build());

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.Still)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionExit)
                    .Build());

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.InVehicle)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionEnter)
                    .Build());

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.InVehicle)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionExit)
                    .Build());

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.OnBicycle)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionEnter)
                    .Build());

            _activityTransitions.Add(
                new ActivityTransition.Builder()
                    .SetActivityType(DetectedActivity.OnBicycle)
                    .SetActivityTransition(ActivityTransition.ActivityTransitionExit)
                    .Build());
        }

        /// <summary>
        /// Exit transitions are ignored, and the loop stops at the first enter transition in the
        /// batch. For example, a batch of [Still exit, Walking enter, Running enter] sets Walking
        /// only.
        /// </summary>
        void EventDetected(object sender, IList<ActivityTransitionEvent> transitionEvent)
        {
            foreach (var transition in transitionEvent)
            {
                if (transition.TransitionType == ActivityTransition.ActivityTransitionEnter)
                {
                    SetCurrentActivity(transition);
                    break;
                }
            }
        }
        public override void Start()
        {
            // The PendingIntent and receiver are created only on the first Start and reused
            // afterwards. The same PendingIntent must later be passed to
            // RemoveActivityTransitionUpdates for the removal to match.
            if (_acitivityTransitionPendingIntent == null)
            {
                var intent = new global::Android.Content.Intent(_transitionsReceiverAction);
                _acitivityTransitionPendingIntent = global::Android.App.PendingIntent.GetBroadcast(Application.Context, 0, intent, 0);
                _transitionsReceiver = new TransitionsReceiver();
            }

            // The permission check runs only on API 29 and above, where activity recognition
            // became a runtime permission. On older devices Start goes straight to enabling
            // updates.
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 29)
            {
                var permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
                // The permission task is waited on with Result. If it yields false, Start returns
                // before setting _serviceStarted, so later Resume and Pause calls do nothing. If
                // no permission provider is registered, the check is skipped.
                if (permissionProvider != null && !permissionProvider.AssertPermission(PermissionCode.PhysicalAcivityRecognition, false).Result)
                {
                    return;
                }
            }

            // This is set before enabling so that Pause and Resume can tell that the service was
            // asked to run.
            _serviceStarted = true;
            EnableActivityTransitions();
        }

        /// <summary>
        /// Uses the default false argument, so besides unregistering it clears _serviceStarted and
        /// resets CurrentMotionType to Unknown.
        /// </summary>
        public override void Stop() =>
            DisableActivityTransitions();

        public override void Resume()
        {
            if (_serviceStarted)
                EnableActivityTransitions();
        }

        public override void Pause()
        {
            // Passing true keeps _serviceStarted and the last motion type, so a later Resume
            // re-enables updates without losing state.
            if (_serviceStarted)
                DisableActivityTransitions(true);
        }

        void SetCurrentActivity(ActivityTransitionEvent transitionEvent)
        {
            // IsStationary is true only for Still, matching the Stationary motion type chosen
            // below.
            IsStationary = transitionEvent.ActivityType == DetectedActivity.Still;

            switch (transitionEvent.ActivityType)
            {
                case DetectedActivity.Still:
                    CurrentMotionType = MotionType.Stationary;
                    break;
                case DetectedActivity.OnFoot:
                // OnFoot and Walking both map to Walking. Running keeps its own motion type.
                case DetectedActivity.Walking:
                    CurrentMotionType = MotionType.Walking;
                    break;
                case DetectedActivity.InVehicle:
                    CurrentMotionType = MotionType.Vehicle;
                    break;
                case DetectedActivity.OnBicycle:
                    CurrentMotionType = MotionType.Bicycle;
                    break;
                case DetectedActivity.Running:
                    CurrentMotionType = MotionType.Running;
                    break;
                // Any other activity type maps to Unknown.
                default:
                    CurrentMotionType = MotionType.Unknown;
                    break;
            }

            // This runs after both IsStationary and CurrentMotionType are assigned.
            UpdatePropertyBag();
        }

        public void EnableActivityTransitions()
        {
            // Each call adds the handler again, and DisableActivityTransitions removes it once.
            // Enable and disable calls must therefore stay paired, or each event would be handled
            // more than once.
            _transitionsReceiver.EventDetected += EventDetected;
            // The filter uses the same action string as the intent behind the PendingIntent, so
            // broadcasts fired through it reach this receiver.
            ApplicationState.Instance.CurrentActivity.RegisterReceiver(_transitionsReceiver, new global::Android.Content.IntentFilter(_transitionsReceiverAction));
            _receiverRegistered = true;
            var request = new ActivityTransitionRequest(_activityTransitions);
            ActivityRecognition.GetClient(ApplicationState.Instance.CurrentActivity)
                .RequestActivityTransitionUpdates(request, _acitivityTransitionPendingIntent);
        }

        /// <summary>
        /// When true (the background case), the started flag and motion type are kept. Only the
        /// registration is dropped.
        /// </summary>
        public void DisableActivityTransitions(bool _isBecomeBackground = false)
        {
            if (!_isBecomeBackground)
            {
                _serviceStarted = false;
                CurrentMotionType = MotionType.Unknown;
            }
            // The flag makes repeated disables return early instead of unregistering a receiver
            // that is no longer registered, which Android rejects with an exception.
            if (!_receiverRegistered)
                return;
            _receiverRegistered = false;
            // Updates are removed from the client first, then the handler is detached and the
            // receiver is unregistered from the current activity.
            ActivityRecognition.GetClient(ApplicationState.Instance.CurrentActivity)
                .RemoveActivityTransitionUpdates(_acitivityTransitionPendingIntent);
            _transitionsReceiver.EventDetected -= EventDetected;
            ApplicationState.Instance.CurrentActivity.UnregisterReceiver(_transitionsReceiver);
        }

        /// <summary>
        /// This is built once in Start with request code 0, and shared by the request and removal
        /// calls.
        /// </summary>
        global::Android.App.PendingIntent _acitivityTransitionPendingIntent;
        TransitionsReceiver _transitionsReceiver;
        readonly string _transitionsReceiverAction = TransitionsReceiver.MotionTransitionIntent;
        readonly IList<ActivityTransition> _activityTransitions;
        /// <summary>
        /// Set by a Start that passed the permission check. Cleared only by a non-background
        /// disable.
        /// </summary>
        bool _serviceStarted;
        bool _receiverRegistered;
    }
}
