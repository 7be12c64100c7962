/*
 * Replaces whatever GPS position service is registered with one suited to the device. Start stops
 * and unregisters the previous service. If the location manager has the GPS, network or passive
 * provider enabled, it picks an implementation by Google Play services support, Android version
 * and the foreground-service setting, and registers it. When no provider is usable, no service is
 * registered and the permission provider's GPS status is set to turned off.
 */
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Smartphone.App.Android.Business.Android.BroadcastReceivers;
using Smartphone.App.Android.Business.Android.Services;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Tracing;
using Stream = System.IO.Stream;

namespace Smartphone.App.Android.Business.Providers
{
    public class GpsInitialiser : IGpsInitialiser
    {
        public void Start()
        {
            //kill any existing services just in case
            var existingPosService = ServiceRegistry.RequestService<IGpsPositionService>();

            if(existingPosService != null)
            {
                existingPosService.Stop();
                ServiceRegistry.RemoveService<IGpsPositionService>();
            }

            // A missing configuration counts as not asking for a foreground service.
            var tryForeground = ServiceRegistry.RequestService<Core.Business.Configuration.IConfigurationManager>()?.UseForegroundGpsService ?? false;

            var tracing = ServiceRegistry.RequestInstance<Core.Framework.Logging.ILoggingHandler>();


            if (ApplicationState.Instance.LocationManager != null && (ApplicationState.Instance.LocationManager.IsProviderEnabled(LocationManager.GpsProvider) ||
               ApplicationState.Instance.LocationManager.IsProviderEnabled(LocationManager.NetworkProvider) ||
               ApplicationState.Instance.LocationManager.IsProviderEnabled(LocationManager.PassiveProvider)))
            {
                //Check the device's location mode here - locationManager can be created, gps could be missing
                var locationMode = (LocationAccuracyMode)global::Android.Provider.Settings.Secure.GetInt(global::Android.App.Application.Context.ContentResolver, global::Android.Provider.Settings.Secure.LocationMode);

                tracing?.LogMessage(LoggingLevel.Verbose, $"Android version: {Build.VERSION.SdkInt}, Location mode - {locationMode}");

                IGpsPositionService gpsService;

                // With Play services, API 26 or later plus the foreground flag gives
                // ForegroundGpsPositionService(true); otherwise it gives GMSGpsPositionService.
                // Without Play services, the same test chooses ForegroundGpsPositionService(false)
                // or GpsPositionService.
                if ( AndroidHelper.SupportsGooglePlayServices())
                {
                    if ((int)Build.VERSION.SdkInt >= 26 && tryForeground)
                    {
                        gpsService = new ForegroundGpsPositionService(true);
                    }
                    else
                    {
                        gpsService = new GMSGpsPositionService();
                    }
                }
                else
                {
                    if ((int)Build.VERSION.SdkInt >= 26 && tryForeground)
                    {
                        gpsService = new ForegroundGpsPositionService(false);
                    }
                    else
                    {
                        gpsService = new GpsPositionService();
                    }
                }

                ServiceRegistry.RegisterService<IGpsPositionService>(gpsService);
            }
            else
            {
                if(ServiceRegistry.RequestService<IPermissionProvider>() != null)
                {
                    ServiceRegistry.RequestService<IPermissionProvider>().GpsStatus = Core.Device.Gps.GpsStatus.TurnedOff;
                }

                // The log separates a missing location manager from a manager whose providers are
                // all turned off.
                if (ApplicationState.Instance.LocationManager == null)
                {
                    tracing?.LogMessage(LoggingLevel.Verbose, $"Android version: {Build.VERSION.SdkInt}, GPS LocationManager not available.");
                }
                else
                {
                    tracing?.LogMessage(LoggingLevel.Verbose, $"Android version: {Build.VERSION.SdkInt}, GPS Location is turned off.");
                }
            }
        }
    }
}
