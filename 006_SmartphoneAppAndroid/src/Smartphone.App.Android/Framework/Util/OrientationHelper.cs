/*
 * Applies a form's requested screen orientation to an activity and records the chosen mode on the
 * device info service, if one is registered.
 */
using Android.App;
using Android.Content.PM;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Util;

public static class OrientationHelper
{
    /// <summary>
    /// Only PORTRAIT and LANDSCAPE are mapped, and any other mode lets the system choose.
    /// </summary>
    private static ScreenOrientation GetAndroidOrientation(OrientationMode mode)
    {
        if (mode == OrientationMode.PORTRAIT)
        {
            return ScreenOrientation.Portrait;
        }
        if (mode == OrientationMode.LANDSCAPE)  
        {
            return ScreenOrientation.Landscape;
        }
        return ScreenOrientation.Unspecified;
    }
    public static void SetOrientation(this Activity activity, OrientationMode? formMode = null)
    {
        // Null and PORTRAIT both defer to the configured DesiredOrientation. A form asking for
        // PORTRAIT under a LANDSCAPE configuration therefore ends up in landscape, while a
        // LANDSCAPE form stays landscape. Without a configuration service, nothing is changed.
        if (formMode == null || formMode == OrientationMode.PORTRAIT)
        {
            var config = ServiceRegistry.RequestService<IConfigurationManager>();
            if(config == null)
            {
                return;
            }

            formMode = config.DesiredOrientation;
        }

        
        activity.RequestedOrientation = GetAndroidOrientation(formMode.Value);
        // The mode recorded here is the one actually applied, after any substitution from the
        // configuration.
        var deviceInfo = ServiceRegistry.RequestService<IDeviceInfoService>();
        if(deviceInfo != null)
        {
            deviceInfo.OrientationMode = formMode.Value;
        }
        
    }
}
