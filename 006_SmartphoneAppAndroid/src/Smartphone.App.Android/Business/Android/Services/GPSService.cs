/*
 * An abstract foreground service base for location updates. OnStartCommand stores the options
 * carried by a start intent (rate, forced GPS, tolerance, intervals). It calls
 * RegisterForegroundService to show the notification and resolve LocationManager and
 * PositionListener. StartUpdates then registers a PositionUpdateReceiver, creates a broadcast
 * PendingIntent on IntentActionName, and hands it to the subclass's foreground or background
 * starter. Positions come back through ReceiverOnPositionChanged, which throttles by the active
 * interval before forwarding. A stop intent leaves the foreground, stops the service, and removes
 * the updates and the receiver.
 */
using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Smartphone.App.Android.Business.Android.BroadcastReceivers;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Application = Android.App.Application;

namespace Smartphone.App.Android.Business.Android.Services
{
    public abstract class GpsService : Service
    {
        /// <summary>
        /// OnDestroy in the subclasses cancels this same id.
        /// </summary>
        public const int SERVICE_RUNNING_NOTIFICATION_ID = 10001;
        public const string ACTION_START_SERVICE = "Smartphone.App.Android.action.START_SERVICE";
        public const string ACTION_STOP_SERVICE = "Smartphone.App.Android.action.STOP_SERVICE";
        public const string GpsUpdateId = "GPS location update";

        public abstract string IntentActionName { get; }

        protected abstract void StartUpdatesAtForegroundRate(PendingIntent intent);
        protected abstract void StartUpdatesAtBackgroundRate(PendingIntent intent);

        protected abstract void StopUpdates(PendingIntent intent);

        protected LocationManager LocationManager { get; private set; }
        protected bool UseGpsSatellite { get; private set; }
        protected double ToleranceInMeters { get; private set; }
        protected IPositionUpdateListener PositionListener { get; private set; }


        /// <summary>
        /// These are defaults in ms. Each start intent overwrites them from its extras.
        /// </summary>
        protected int ForegroundUpdateInterval = 5000;
        protected int BackgroundUpdateInterval = 15000;

        public GpsService()
        {
            _startId = 0;
            // MinValue makes sure the first position is never throttled.
            _lastUpdateTime = DateTime.MinValue;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (intent != null && intent.Action != null)
            {
                // Start matches any action containing the start string, while stop needs an exact
                // match.
                if (intent.Action.Contains(ACTION_START_SERVICE))
                {
                    // Start at the foreground rate unless specified otherwise
                    bool useForegroundRate = intent.GetBooleanExtra("isForegroundRate", true);

                    // Determine if it is forced to use gps or if it can use networks
                    UseGpsSatellite = intent.GetBooleanExtra("forceforeground", false);
                    // If the extra is missing, the tolerance defaults to 5 m.
                    ToleranceInMeters = intent.GetDoubleExtra("meters", 5);

                    ForegroundUpdateInterval = intent.GetIntExtra("foregroundInterval", 5000);
                    BackgroundUpdateInterval = intent.GetIntExtra("backgroundInterval", 15000);

                    // The id is kept for StopSelf in UnregisterForegroundService.
                    _startId = startId;

                    // This must run before StartUpdates, because it sets LocationManager and
                    // PositionListener, which the subclass starters use.
                    RegisterForegroundService();
                    if (useForegroundRate)
                    {
                        _isForeground = true;
                        StartUpdates(StartUpdatesAtForegroundRate);
                    }
                    else
                    {
                        _isForeground = false;
                        StartUpdates(StartUpdatesAtBackgroundRate);
                    }
                }
                else if (intent.Action.Equals(ACTION_STOP_SERVICE))
                {
                    UnregisterForegroundService();
                }
            }

            return base.OnStartCommand(intent, flags, startId);
        }

        /// <summary>
        /// This does nothing when no PendingIntent exists. Otherwise the subclass removes updates
        /// first, then the handler is detached and the receiver unregistered.
        /// </summary>
        public void StopUpdates()
        {
            if (_intent != null)
            {
                StopUpdates(_intent);
                _receiver.PositionChanged -= ReceiverOnPositionChanged;

                Application.Context.UnregisterReceiver(_receiver);
                _intent.Dispose();
                _intent = null;
            }
        }


        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        protected void RegisterForegroundService()
        {
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            var gpsMessage = DynamicControlHelpers.CurrentLabel(AppMessages.GpsNotification);
            // An existing channel with this id is reused, so repeated starts do not recreate it.
            var channel = notificationManager.GetNotificationChannel(GpsUpdateId);
            if (channel == null)
            {
                channel = new NotificationChannel(GpsUpdateId, gpsMessage, NotificationImportance.Low)
                {
                    Description = DynamicControlHelpers.CurrentLabel(AppMessages.GpsNotificationDescription)
                };
                notificationManager.CreateNotificationChannel(channel);
            }

            var notification = new Notification.Builder(this)
                .SetContentTitle(AppNameHelper.GetAppName(this))
                .SetContentText(DynamicControlHelpers.CurrentLabel(AppMessages.GpsNotificationMessage))
                .SetSmallIcon(Resource.Mipmap.ic_launcher_foreground)
                .SetContentIntent(BuildIntentToShowMainActivity())
                .SetOngoing(true)
                .SetChannelId(GpsUpdateId)
                .Build();

            StartForeground(SERVICE_RUNNING_NOTIFICATION_ID, notification);
            
            LocationManager = Application.Context.GetSystemService("location") as LocationManager;
            // The listener is set only if the registered IGpsPositionService also implements
            // IPositionUpdateListener. When it is null, positions are dropped by the
            // null-conditional calls.
            PositionListener = ServiceRegistry.RequestService<IGpsPositionService>() as IPositionUpdateListener;
        }

        protected void UnregisterForegroundService()
        {
            // Passing true also removes the notification. StopUpdates then clears the location
            // updates and the receiver.
            StopForeground(true);
            StopSelf(_startId);
            StopUpdates();
        }

        protected void StartUpdates(Action<PendingIntent> starter)
        {
            // Start gps calls
            _receiver = new PositionUpdateReceiver();
            _receiver.PositionChanged += ReceiverOnPositionChanged;
            Application.Context.RegisterReceiver(_receiver, new IntentFilter(IntentActionName));

            var intent = new Intent(IntentActionName);
            // Request code 0 with UpdateCurrent yields the same PendingIntent for the same action,
            // so later removal calls match the registration.
            _intent = PendingIntent.GetBroadcast(Application.Context, 0, intent, PendingIntentFlags.UpdateCurrent);

            starter(_intent);
        }

        /// <summary>
        /// This releases the receiver and the PendingIntent like StopUpdates does, but does not ask
        /// the subclass to remove location updates.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_intent != null)
            {
                _receiver.PositionChanged -= ReceiverOnPositionChanged;
                Application.Context.UnregisterReceiver(_receiver);
                _intent?.Dispose();
                _intent = null;
            }

            base.Dispose(disposing);
        }

        void ReceiverOnPositionChanged(object o, System.EventArgs args)
        {
            var changeEvent = args as LocationChangeEventArgs;
            if (changeEvent != null && changeEvent.Location != null)
            {
                // Trace with the 5000 ms foreground interval: after a forward at t=0, an event at
                // t=4 s is dropped because 0+5 s ≥ 4 s, and an event at t=6 s is forwarded and
                // resets the timestamp.
                if (_lastUpdateTime.AddMilliseconds(_isForeground ? ForegroundUpdateInterval : BackgroundUpdateInterval) >= DateTime.Now)
                {
                    return;
                }
                
                PositionListener?.UpdatePosition(changeEvent.Location);
                _lastUpdateTime = DateTime.Now;
            }
        }

        private PendingIntent BuildIntentToShowMainActivity()
        {
            var notifyIntent = new Intent(this, typeof(MainActivity));
            // SingleTop with ClearTop brings an existing MainActivity to the front instead of
            // stacking a new one.
            notifyIntent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            return PendingIntent.GetActivity(this, 0, notifyIntent, PendingIntentFlags.UpdateCurrent);
        }

        #region Fields

        PositionUpdateReceiver _receiver;
        PendingIntent _intent;
        int _startId;
        bool _isForeground;

        private DateTime _lastUpdateTime;

        #endregion
    }
}
