/*
 * Abstract base for GPS services that receive locations as broadcasts. StartUpdates registers this
 * receiver for IntentActionName, builds a broadcast PendingIntent for that action, gives it to a
 * subclass starter for foreground or background rate, and marks the service Active. StopUpdates
 * lets the subclass stop its provider, then unregisters and drops the PendingIntent. Subclasses
 * push fixes into RawPosition, which stores valid ones and raises PositionChanged no more often
 * than the current rate interval. LockObject serialises start, stop and rate changes, and
 * _positionUpdateLock guards the location.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.App.Android.Business.Util;

namespace Smartphone.App.Android.Business.Android.Services
{
    public abstract class IntentPositionService : BroadcastReceiver, IGpsPositionService
    {
        private Location _currentLocation;
        private GpsStatus _status;
        /// <summary>
        /// Non-null means the receiver is registered and updates are running; StopUpdates uses it
        /// as that marker.
        /// </summary>
        private PendingIntent _intent;
        private object _positionUpdateLock = new object();
        /// <summary>
        /// Starts at DateTime.MinValue, so the first valid fix always passes the throttle.
        /// </summary>
        private DateTime _lastUpdateTime;

        public abstract string IntentActionName { get; }

        protected abstract void StartUpdatesAtForegroundRate(PendingIntent intent);

        protected abstract void StartUpdatesAtBackgroundRate(PendingIntent intent);

        protected abstract void StopUpdates(PendingIntent intent);

        public event PositionChangedEventHandler PositionChanged;

        public event GpsStatusChangedEventHandler StatusChanged;

        /// <summary>
        /// Selects which interval the RawPosition throttle uses. It is set before each restart.
        /// </summary>
        protected bool IsForeground { get; set; }
        protected object LockObject { get; private set; }
        protected bool UpdatesRequested
        {
            get;
            private set;
        }

        public GpsSettings Settings { get; set; }
        /// <summary>
        /// These defaults are in milliseconds; the constructor replaces them with configured values
        /// when present.
        /// </summary>
        protected int ForegroundUpdateInterval = 5000;
        protected int BackgroundUpdateInterval = 15000;

        public GpsPosition Position
        {
            get
            {
                if (RawPosition == null)
                    return null;

                return RawPosition.Convert();
            }
        }

        protected Location RawPosition
        {
            get
            {
                lock (_positionUpdateLock)
                {
                    return _currentLocation;
                }
            }
            set
            {
                lock (_positionUpdateLock)
                {
                    if (value.IsValidPosition())
                    {
                        _currentLocation = value;
                        if (PositionChanged != null && Status == GpsStatus.Active)
                        {
                            // Throttle trace at foreground rate of 5000 ms with the last event at
                            // t=0: a fix at t=3 s gives 0+5 s ≥ 3 s, so it returns without an
                            // event. A fix at t=6 s raises one. Skipped fixes are still stored, so
                            // Position returns the newest fix.
                            if (_lastUpdateTime.AddMilliseconds(IsForeground
                                    ? ForegroundUpdateInterval
                                    : BackgroundUpdateInterval) >= DateTime.Now)
                                return;
                            
                            // Handlers run while _positionUpdateLock is held.
                            PositionChanged.Invoke(new PositionChangedEventArgs
                            {
                                Position = _currentLocation.Convert()
                            });
                            _lastUpdateTime = DateTime.Now;
                        }
                    }
                }
            }
        }

        public GpsStatus Status
        {
            get
            {
                return _status;
            }
            protected set
            {
                _status = value;
                if (StatusChanged != null)
                {
                    StatusChanged.Invoke(new GpsStatusChangedEventArgs(_status));
                }
            }
        }

        protected IntentPositionService()
        {
            // Start begins updates only from NotInitialized, so a subclass that leaves the status
            // at Unknown never starts updates.
            Status = GpsStatus.Unknown;
            LockObject = new object();
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            // Nullable configured values override the defaults; a missing configuration manager
            // keeps 5000 and 15000.
            ForegroundUpdateInterval = configurationManager?.ForegroundUpdateInterval ?? ForegroundUpdateInterval;
            BackgroundUpdateInterval = configurationManager?.BackgroundUpdateInterval ?? BackgroundUpdateInterval;
            _lastUpdateTime = DateTime.MinValue;
        }

        #region IGpsPositionService Members

        public void Start()
        {
            if (Settings == null) Settings = new GpsSettings();

            lock (LockObject)
            {
                UpdatesRequested = true;

                // UpdatesRequested is set even when this branch is skipped, for example on a
                // second Start while Active.
                if (Status == GpsStatus.NotInitialized)
                {
                    IsForeground = true;
                    StartUpdates(StartUpdatesAtForegroundRate);
                }
            }
        }

        public void Stop()
        {
            lock (LockObject)
            {
                // Stop is ignored unless Active.
                if (Status != GpsStatus.Active) return;

                if (UpdatesRequested)
                {
                    StopUpdates();
                    UpdatesRequested = false;
                }

                Status = GpsStatus.NotInitialized;
            }
        }

        #endregion

        #region IDeviceStateListener Members

        public void Pause()
        {
            lock (LockObject)
            {
                // Pause stops updates but keeps Status at Active and UpdatesRequested at true, so
                // Resume can restart.
                StopUpdates();
            }
        }

        public void Resume()
        {
            if (UpdatesRequested && Status == GpsStatus.Active && Settings != null)
            {
                lock (LockObject)
                {
                    IsForeground = true;
                    // Resume always returns to the foreground rate, whatever rate was in use
                    // before Pause.
                    StartUpdates(StartUpdatesAtForegroundRate);
                }
            }
        }

        // implementing IWaypointParticipant
        public void RequestUpdatesAtForgroundRate()
        {
            if (UpdatesRequested && Status == GpsStatus.Active && Settings != null)
            {
                lock (LockObject)
                {
                    // Stopping first unregisters the receiver and removes the old request, so each
                    // run holds a single registration.
                    StopUpdates();

                    IsForeground = true;
                    StartUpdates(StartUpdatesAtForegroundRate);
                }
            }
        }

        // implementing IWaypointParticipant
        public void RequestUpdatesAtBackgroundRate()
        {
            if (UpdatesRequested && Status == GpsStatus.Active && Settings != null)
            {
                lock (LockObject)
                {
                    StopUpdates();

                    IsForeground = false;
                    StartUpdates(StartUpdatesAtBackgroundRate);
                }
            }
        }
        #endregion

        /// <summary>
        /// Requests a <see cref="Position"/> asynchronously.
        /// </summary>
        /// <returns>Resulting position.</returns>
        public Task<GpsPosition> GetPositionAsync()
        {
            return Task.FromResult(Position);
        }

        /// <summary>
        /// The base class ignores broadcasts; subclasses override this to set RawPosition.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
        }

        protected void StartUpdates(Action<PendingIntent> starter)
        {
            // The receiver is registered before the provider is given the PendingIntent, so the
            // first broadcast already has a listener.
            Application.Context.RegisterReceiver(this, new IntentFilter(IntentActionName));
            var broadcastIntent = new Intent(IntentActionName);
            // Request code 0 with UpdateCurrent reuses any existing PendingIntent for this action
            // and updates its extras.
            _intent = PendingIntent.GetBroadcast(Application.Context, 0, broadcastIntent, PendingIntentFlags.UpdateCurrent);
            starter(_intent);
            
            Status = GpsStatus.Active;
        }

        private void StopUpdates()
        {
            if (_intent != null)
            {
                // The subclass removes its provider request before the receiver is unregistered
                // and the PendingIntent disposed.
                StopUpdates(_intent);
                Application.Context.UnregisterReceiver(this);
                _intent.Dispose();
                _intent = null;
            }
        }
    }
}
