/*
 * A position service that asks the platform LocationManager for GPS-provider updates. The base
 * class registers this receiver under IntentActionName and passes in the broadcast PendingIntent.
 * StartUpdates requests updates at the given interval and tolerance, then seeds RawPosition with
 * the last known fix. OnReceive takes the "location" extra that LocationManager attaches and
 * stores it through RawPosition, which handles validation and event throttling.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Smartphone.Core.Device.Gps;
using Smartphone.App.Android.Business.Util;

namespace Smartphone.App.Android.Business.Android.Services
{
    [BroadcastReceiver(Enabled = true)]
    public class GpsPositionService : IntentPositionService
    {
        public override string IntentActionName =>
            "com.pelsaro.GpsPositionService.LocationChangedAction";

        public GpsPositionService()
        {
            // This overrides the base constructor's Unknown. The base Start begins updates only
            // from NotInitialized, so without this Start would never request updates.
            Status = GpsStatus.NotInitialized;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Broadcasts without a "location" extra are ignored.
            var rawLocation = (Location)intent.GetParcelableExtra("location");
            if (rawLocation != null)
            {
                RawPosition = rawLocation;
            }
        }

        protected override void StartUpdatesAtForegroundRate(PendingIntent intent)
        {
            StartUpdates(intent, ForegroundUpdateInterval);
        }

        protected override void StartUpdatesAtBackgroundRate(PendingIntent intent)
        {
            StartUpdates(intent, BackgroundUpdateInterval);
        }

        protected override void StopUpdates(PendingIntent intent)
        {
            ApplicationState.Instance.LocationManager?.RemoveUpdates(intent);
        }

        private void StartUpdates(PendingIntent intent, long updateFrequency)
        {
            // If ApplicationState has no LocationManager, no updates are requested and no error is
            // raised.
            ApplicationState.Instance.LocationManager
                ?.RequestLocationUpdates(LocationManager.GpsProvider,
                    updateFrequency, (float)Settings.ToleranceInMeters, intent);

            RawPosition = ApplicationState.Instance.LocationManager?.GetLastKnownLocation(LocationManager.GpsProvider);
        }
    }
}
