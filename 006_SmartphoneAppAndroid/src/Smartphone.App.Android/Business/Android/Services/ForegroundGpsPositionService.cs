/*
 * Provides GPS positions by delegating location tracking to a separate Android service started
 * with StartForegroundService. It uses GMSGpsService when Google services are available and
 * LocationManagerService otherwise. Start, Resume and the rate switches send a START intent
 * carrying the rate flag, tolerance and any configured intervals. Stop and Pause resend the same
 * intent with the STOP action. Fixes come back through UpdatePosition, which keeps valid locations
 * and raises PositionChanged while the service is Active. _lockObject serialises start and stop,
 * and _positionUpdateLock guards the stored location.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Java.Lang;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.App.Android.Business.Util;
using Smartphone.App.Android.Business.Android.BroadcastReceivers;
using System.Threading.Tasks;

namespace Smartphone.App.Android.Business.Android.Services
{
    public class ForegroundGpsPositionService : IGpsPositionService, IPositionUpdateListener
    {
        /// <summary>
        /// nameof yields the plain identifiers, so this is
        /// "Smartphone.App.Android.action.START_SERVICE". The started services must compare against
        /// these same values.
        /// </summary>
        public static string ACTION_START_SERVICE = $"{nameof(Smartphone)}.{nameof(App)}.{nameof(Android)}.action.START_SERVICE";
        public static string ACTION_STOP_SERVICE= $"{nameof(Smartphone)}.{nameof(App)}.{nameof(Android)}.action.STOP_SERVICE";

        private bool _hasGoogleService;
        /// <summary>
        /// Holds the last valid location. It is written under _positionUpdateLock and kept even
        /// when no event is raised.
        /// </summary>
        private Location _currentLocation;
        private GpsStatus _status;
        private object _positionUpdateLock = new object();
        protected object _lockObject;
        /// <summary>
        /// Non-null means a START intent was sent and not yet stopped; StopForegroundService uses
        /// it as that marker.
        /// </summary>
        private Intent _locationUpdateIntent;

        public event PositionChangedEventHandler PositionChanged;
        public event GpsStatusChangedEventHandler StatusChanged;

        /// <summary>
        /// True from Start until Stop. Resume and the rate switches act only while it is set, so a
        /// Paused service can be restarted but a Stopped one cannot.
        /// </summary>
        protected bool UpdatesRequested
        {
            get;
            private set;
        }

        public GpsSettings Settings { get; set; }

        public GpsPosition Position
        {
            get
            {
                // The field is copied to a local, so a concurrent UpdatePosition cannot swap the
                // object between the null check and Convert.
                var currentLocation = _currentLocation;
                if (currentLocation == null) return null;
                
                return currentLocation.Convert();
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
                // StatusChanged is raised on every assignment, even with an unchanged value. A
                // first Start sets Active inside StartForegroundService and again below, so
                // subscribers see two Active events.
                if (StatusChanged != null)
                {
                    StatusChanged(new GpsStatusChangedEventArgs(_status));
                }
            }
        }

        public ForegroundGpsPositionService(bool hasGoogleService)
        {
            Status = GpsStatus.NotInitialized;
            _lockObject = new object();
            _positionUpdateLock = new object();
            _hasGoogleService = hasGoogleService;
        }

        #region IGpsPositionService Members

        public void Start()
        {
            if (Settings == null) Settings = new GpsSettings();

            lock (_lockObject)
            {
                UpdatesRequested = true;

                // Only a Start from NotInitialized launches the service. Calling Start while
                // already Active only sets UpdatesRequested again.
                if (Status == GpsStatus.NotInitialized)
                {
                    StartForegroundService(true);
                }

                Status = GpsStatus.Active;
            }
        }

        public void Stop()
        {
            lock (_lockObject)
            {
                // Stop is ignored unless the status is Active.
                if (Status != GpsStatus.Active) return;

                if (UpdatesRequested)
                {
                    StopForegroundService();
                    UpdatesRequested = false;
                }

                Status = GpsStatus.NotInitialized;
            }
        }

        public virtual void CleanUp()
        {
        }

        #endregion

        #region IDeviceStateListener Members

        public void Pause()
        {
            lock (_lockObject)
            {
                // Pause stops the service but leaves Status at Active and UpdatesRequested at
                // true, which is what lets Resume restart it.
                StopForegroundService();
            }
        }

        public void Resume()
        {
            // These conditions are checked before taking the lock, then the restart runs inside
            // it.
            if (UpdatesRequested && Status == GpsStatus.Active && Settings != null)
            {
                lock (_lockObject)
                {
                    StartForegroundService(true);
                }
            }
        }

        // implementing IWaypointParticipant
        public void RequestUpdatesAtForgroundRate()
        {
            if (UpdatesRequested && Status == GpsStatus.Active && Settings != null)
            {
                lock (_lockObject)
                {
                    // Changing rate means stopping and restarting, because the rate travels as an
                    // extra on a new START intent.
                    StopForegroundService();
                    StartForegroundService(true);
                }
            }
        }

        // implementing IWaypointParticipant
        public void RequestUpdatesAtBackgroundRate()
        {
            if (UpdatesRequested && Status == GpsStatus.Active && Settings != null)
            {
                lock (_lockObject)
                {
                    StopForegroundService();
                    StartForegroundService(false);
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

        private void StartForegroundService(bool isForegroundRate)
        {
            if (_hasGoogleService)
            {
                _locationUpdateIntent = new Intent(Application.Context, typeof(Services.GMSGpsService));
            }
            else
            {
                _locationUpdateIntent = new Intent(Application.Context, typeof(Services.LocationManagerService));
            }
            _locationUpdateIntent.SetAction(ACTION_START_SERVICE);
            _locationUpdateIntent.PutExtra("isForegroundRate", isForegroundRate);
            // Tolerance and the force flag come from Settings, which Start creates if missing. The
            // restart paths also check that Settings is non-null before calling this.
            _locationUpdateIntent.PutExtra("forceforeground", Settings.ForceGPSOnInForeground);
            _locationUpdateIntent.PutExtra("meters", Settings.ToleranceInMeters);
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            if (configurationManager != null)
            {
                // The interval extras are added only when configured; otherwise the intent has no
                // such extra.
                if (configurationManager.ForegroundUpdateInterval != null)
                {
                    _locationUpdateIntent.PutExtra("foregroundInterval", configurationManager.ForegroundUpdateInterval.GetValueOrDefault());
                }
            }
            if (configurationManager != null)
            {
                if (configurationManager.BackgroundUpdateInterval != null)
                {
                    _locationUpdateIntent.PutExtra("backgroundInterval", configurationManager.BackgroundUpdateInterval.GetValueOrDefault());
                }
            }
            Application.Context.StartForegroundService(_locationUpdateIntent);
            // Status is set to Active here, so every restart path raises StatusChanged.
            Status = GpsStatus.Active;
        }

        public void StopForegroundService()
        {
            if (_locationUpdateIntent != null)
            {
                // The STOP action is sent on the same intent, so it reaches whichever service was
                // started. Disposing and nulling the intent makes a second stop a no-op.
                _locationUpdateIntent.SetAction(ACTION_STOP_SERVICE);
                Application.Context?.StartForegroundService(_locationUpdateIntent);
                _locationUpdateIntent.Dispose();
                _locationUpdateIntent = null;
            }
        }

        public virtual void UpdatePosition(Location location)
        {
            lock (_positionUpdateLock)
            {
                // Invalid locations are dropped without being stored. Valid ones are stored even
                // when not Active, but an event is raised only while Active.
                if (location.IsValidPosition())
                {
                    _currentLocation = location;
                    if (PositionChanged != null && Status == GpsStatus.Active)
                    {
                        PositionChanged(new PositionChangedEventArgs
                        {
                            Position = location.Convert()
                        });
                    }
                }
            }
        }
    }
}
