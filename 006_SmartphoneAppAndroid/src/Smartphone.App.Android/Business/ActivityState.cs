/*
 * Holds per-activity startup state: whether Google Play services are available, whether the user
 * has already been warned about them, and whether a rooted-device block is showing. Callers are
 * expected to run the root check and TryStartFcmServices before ShowGooglePlayWarningIfRequired,
 * because the warning reads the availability flag and is suppressed while the rooted message is
 * up. On a rooted device, dismissing the alert finishes the activity. CurrentFormViewModel is only
 * stored here for other code to read.
 */
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.OS;
using Smartphone.App.Android.Business.Android.Services.FCM;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Com.Scottyab.Rootbeer;

namespace Smartphone.App.Android.Business;

public class ActivityState
{
    private bool _showingRootedMessage;

    public bool GooglePlayServicesChecked { get; set; }

    public bool GooglePlayServicesAvailable { get; set; }

    public DynamicFormViewModelShared CurrentFormViewModel { get; set; }

    /// <summary>
    /// Queries Play services once, caches the outcome in GooglePlayServicesAvailable, and starts
    /// the FCM registration service only on success. The return value is that same cached flag.
    /// </summary>
    public bool TryStartFcmServices(Activity context)
    {
        var result = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context);
        GooglePlayServicesAvailable = result == ConnectionResult.Success;

        if (GooglePlayServicesAvailable)
        {
            var intent = new Intent(context, typeof(FcmRegistrationService));
            context.StartService(intent);
        }

        return GooglePlayServicesAvailable;
    }

    public void ShowGooglePlayWarningIfRequired(Activity context)
    {
        // GooglePlayServicesChecked is set before the availability test, so the warning is
        // considered at most once per ActivityState, even if no message ends up being shown.
        if (!GooglePlayServicesChecked && !_showingRootedMessage)
        {
            GooglePlayServicesChecked = true;

            if (!GooglePlayServicesAvailable)
            {
                // Availability is queried again here only to get the current result code, which
                // GetErrorString turns into text for the localized message.
                var result = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context);
                var message = GoogleApiAvailability.Instance.GetErrorString(result);

                if (!string.IsNullOrEmpty(message))
                {
                    ServiceRegistry.RequireService<INotificationService>().ShowMessage(
                        LocaleHelper.GetMessage(AppMessages.GooglePlayErrorMessage, message),
                        NotificationType.Error);
                }
            }
        }
    }

    /// <summary>
    /// Runs the RootBeer check without the BusyBox test and stores the result in
    /// _showingRootedMessage, which also blocks the Play services warning. It returns true when the
    /// device looks rooted.
    /// </summary>
    public bool ShowDeviceIsRootedMessage(Activity context)
    {
        var rootBeer = new RootBeer(context);
        _showingRootedMessage = rootBeer.IsRootedWithoutBusyBoxCheck;

        if (_showingRootedMessage)
        {
            new ThemedDialogBuilder(context)
                .Alert("Unable to Run", "We are unable to verify that your device has a valid Android build. MobileSTAR will not run until this is fixed.", false)
                .SetPositiveButton("Ok", null, true)
                .Display(() =>
                {
                    // The finish call is posted to the UI thread because the dialog's completion
                    // callback may not run there. FinishAndRemoveTask, used from Lollipop on, also
                    // removes the task from recents, while older versions only finish the
                    // activity.
                    context.RunOnUiThread(() =>
                    {
                        if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                        {
                            context.FinishAndRemoveTask();
                        }
                        else
                        {
                            context.Finish();
                        }
                    });
                });
        }

        return _showingRootedMessage;
    }
}
