/*
 * A GpsService subclass that uses only the platform LocationManager. StartUpdates picks a
 * provider: GPS when forced and enabled, otherwise network when enabled, otherwise passive. It
 * requests updates to the PendingIntent at the given interval and tolerance, then pushes that
 * provider's last known location straight to PositionListener. StopUpdates removes the
 * PendingIntent from LocationManager, and OnDestroy cancels the running notification.
 */
using Android.App;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Android.Services
{
    [Service]
    [IntentFilter(new[] { "com.pelsaro.GMSGpsPositionService.LocationChangedAction" })]
    public class LocationManagerService : GpsService
    {
        public override string IntentActionName => "com.pelsaro.GpsPositionService.LocationChangedAction";
        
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

        protected override void StopUpdates(PendingIntent intent) =>
            LocationManager.RemoveUpdates(intent);

        void StartUpdates(PendingIntent intent, long updateFrequency)
        {
            // The provider checks read ApplicationState's LocationManager, while requests go to
            // the base class's LocationManager property. Nothing is requested when the
            // ApplicationState one is null.
            if(ApplicationState.Instance.LocationManager != null)
            {
                // Get a good location provider
                string provider;

                if (UseGpsSatellite && ApplicationState.Instance.LocationManager.IsProviderEnabled(LocationManager.GpsProvider))
                    provider = LocationManager.GpsProvider;
                else if (ApplicationState.Instance.LocationManager.IsProviderEnabled(LocationManager.NetworkProvider))
                    provider = LocationManager.NetworkProvider;
                else
                    provider = LocationManager.PassiveProvider;

                // start updates
                LocationManager.RequestLocationUpdates(provider, updateFrequency,
                    (float)ToleranceInMeters, intent);

                // Get current position and share it
                var loc = LocationManager.GetLastKnownLocation(provider);
                // The location is null when the provider has no cached fix. The listener then
                // waits for the first broadcast.
                if (loc != null)
                {
                    PositionListener?.UpdatePosition(loc);
                }
            }
        }
    }
}
