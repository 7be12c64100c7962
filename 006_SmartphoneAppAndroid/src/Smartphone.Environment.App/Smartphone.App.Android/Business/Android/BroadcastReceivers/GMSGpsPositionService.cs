/*
 * Receives location fixes as broadcasts and stores each one in RawPosition of the
 * IntentPositionService base. Starting updates at either rate registers a PendingIntent with the
 * fused provider at high accuracy, and only the interval differs. When ForceGPSOnInForeground is
 * set and GPS is enabled, it also registers the intent with the platform LocationManager and
 * records that in a flag. StopUpdates uses the flag to undo only what was registered.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Gms.Tasks;
using Android.Locations;
using Smartphone.App.Android.Business.Android.Services;
using Smartphone.Core.Device.Gps;

namespace Smartphone.App.Android.Business.Android.BroadcastReceivers
{
    [BroadcastReceiver]
    public class GMSGpsPositionService : IntentPositionService, IOnSuccessListener
    {
        /// <summary>
        /// True while the platform GPS provider is registered with the pending intent; StopUpdates
        /// checks this flag and clears it.
        /// </summary>
        private bool _usingLocationManager;

        public override string IntentActionName
        {
            get { return "com.pelsaro.GMSGpsPositionService.LocationChangedAction"; }
        }

        public FusedLocationProviderClient LocationProviderClient { get; set; }

        public GMSGpsPositionService()
        {
            // The fused client is taken from the application context, so it does not depend on any
            // Activity.
            LocationProviderClient = LocationServices.GetFusedLocationProviderClient(Application.Context);

            Status = GpsStatus.Enabled;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Fused broadcasts carry a LocationResult. Any other intent is treated as a
            // LocationManager broadcast that holds the fix under KeyLocationChanged.
            if (LocationResult.HasResult(intent))
            {
                var location = LocationResult.ExtractResult(intent).LastLocation;
                // A null last location leaves the previous RawPosition in place.
                if (location != null)
                {
                    RawPosition = location;
                }
            }
            else
            {
                if (intent.GetParcelableExtra(LocationManager.KeyLocationChanged) is Location location)
                {
                    RawPosition = location;
                }
            }
        }

        protected override void StartUpdatesAtForegroundRate(PendingIntent intent)
        {
            if (Settings.ForceGPSOnInForeground && ApplicationState.Instance.LocationManager != null && ApplicationState.Instance.LocationManager.IsProviderEnabled(LocationManager.GpsProvider))
            {
                ApplicationState.Instance.LocationManager.RequestLocationUpdates(
                    LocationManager.GpsProvider, 
                    ForegroundUpdateInterval, 
                    (float)Settings.ToleranceInMeters, 
                    intent);

                _usingLocationManager = true;
            }

            RequestUpdates(intent, ForegroundUpdateInterval, LocationRequest.PriorityHighAccuracy);
        }

        protected override void StartUpdatesAtBackgroundRate(PendingIntent intent)
        {
            if (Settings.ForceGPSOnInForeground && ApplicationState.Instance.LocationManager != null && ApplicationState.Instance.LocationManager.IsProviderEnabled(LocationManager.GpsProvider))
            {
                ApplicationState.Instance.LocationManager.RequestLocationUpdates(
                    LocationManager.GpsProvider,
                    BackgroundUpdateInterval,
                    (float)Settings.ToleranceInMeters,
                    intent);

                _usingLocationManager = true;
            }

            RequestUpdates(intent, BackgroundUpdateInterval, LocationRequest.PriorityHighAccuracy);
        }

        private void RequestUpdates(PendingIntent intent, long interval, int priority)
        {
            // The interval is in milliseconds. The smallest displacement holds back updates until
            // the device has moved at least ToleranceInMeters.
            var locationRequest = LocationRequest
                .Create()
                .SetInterval(interval)
                .SetSmallestDisplacement((float)Settings.ToleranceInMeters)
                .SetPriority(priority);

            LocationProviderClient.RequestLocationUpdates(locationRequest, intent);

            // Requests the cached last location so that a position can arrive before the first
            // periodic update; the result comes back through OnSuccess.
            LocationProviderClient.LastLocation.AddOnSuccessListener(this);
        }

        protected override void StopUpdates(PendingIntent intent)
        {
            if (intent != null)
            {
                // Remove updates from location manager
                if (_usingLocationManager)
                {
                    ApplicationState.Instance.LocationManager?.RemoveUpdates(intent);
                    // The flag is cleared so that a later stop removes platform updates only if a
                    // new start has set it again.
                    _usingLocationManager = false;
                }

                // Remove updates from GMS
                LocationProviderClient.RemoveLocationUpdates(intent);
            }
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            // A null result means there is no cached location, and RawPosition keeps its value.
            if (result != null)
            {
                RawPosition = result as Location;
            }
        }
    }
}
