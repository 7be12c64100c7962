/*
 * A GpsService subclass that takes positions from the fused location provider. It uses the
 * platform GPS provider instead when the start intent forces satellite use and GPS is enabled.
 * Both rates go through the same StartUpdates and differ only in interval. StopUpdates removes the
 * PendingIntent from both LocationManager and the fused client, since either may have been used.
 * OnDestroy also cancels the running notification.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using Smartphone.App.Android.Business.Android.BroadcastReceivers;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Application = Android.App.Application;

namespace Smartphone.App.Android.Business.Android.Services
{
    [global::Android.App.Service(ForegroundServiceType = ForegroundService.TypeLocation)]
    [IntentFilter(new[] { "com.pelsaro.GMSGpsPositionService.LocationChangedAction" })]
    public class GMSGpsService : GpsService
    {
        public override string IntentActionName => "com.pelsaro.GpsPositionService.LocationChangedAction";
        
        public GMSGpsService()
        {
            // The client is bound to the application context when the service is constructed.
            _locationProviderClient = LocationServices.GetFusedLocationProviderClient(Application.Context);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.Cancel(SERVICE_RUNNING_NOTIFICATION_ID);
        }

        protected override void StartUpdatesAtForegroundRate(PendingIntent intent) =>
            StartUpdates(intent, ForegroundUpdateInterval);

        protected override void StartUpdatesAtBackgroundRate(PendingIntent intent) =>
            StartUpdates(intent, BackgroundUpdateInterval);

        protected override void StopUpdates(PendingIntent intent)
        {
            if (intent != null)
            {
                LocationManager.RemoveUpdates(intent);
                _locationProviderClient.RemoveLocationUpdates(intent);
            }
        }

        void StartUpdates(PendingIntent intent, long updateFrequency)
        {
            // LocationManager is assigned by the base class in RegisterForegroundService. If it is
            // null or GPS is off, the fused path is used even when satellite use was requested.
            if (UseGpsSatellite && LocationManager != null && LocationManager.IsProviderEnabled(LocationManager.GpsProvider))
            {
                LocationManager.RequestLocationUpdates(LocationManager.GpsProvider, updateFrequency,
                    (float)ToleranceInMeters, intent);
            }
            else
            {
                RequestUpdates(intent, updateFrequency, LocationRequest.PriorityHighAccuracy);
            }
        }

        void RequestUpdates(PendingIntent intent, long interval, int priority)
        {
            // For example, the default foreground interval of 5000 gives updates every 5 s with
            // batches of up to 50 s, and the default tolerance gives a 5 m minimum displacement.
            var mLocationRequest = LocationRequest.Create()
                .SetInterval(interval)
                .SetMaxWaitTime(interval * 10)
                .SetSmallestDisplacement((float)ToleranceInMeters)
                .SetPriority(priority);

            _locationProviderClient.RequestLocationUpdates(mLocationRequest, intent);
            // LastLocation is a task, and it is not waited on. Only an already completed result is
            // pushed to the listener, giving it a position before the first broadcast arrives.
            if (_locationProviderClient.LastLocation != null && _locationProviderClient.LastLocation.IsComplete)
            {
                PositionListener?.UpdatePosition(_locationProviderClient.LastLocation.Result as global::Android.Locations.Location);
            }
        }

        private readonly FusedLocationProviderClient _locationProviderClient;
    }
}
