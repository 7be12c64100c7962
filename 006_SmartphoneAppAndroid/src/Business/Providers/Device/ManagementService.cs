/*
 * Hides the soft keyboard for the focused view of the current activity. Does nothing when there is
 * no current activity or no focused view.
 */
using Android.Views.InputMethods;
using Smartphone.Core.Device;

namespace Smartphone.App.Android.Business.Providers {
    public class DeviceManagementService : IDeviceManagement {
        public void DismissKeyboard() {
            var imm = (InputMethodManager)global::Android.App.Application.Context.GetSystemService(global::Android.Content.Context.InputMethodService);
            var currentActivity = ApplicationState.Instance.CurrentActivity;
            if (currentActivity != null) {
                var currentFocus = currentActivity.CurrentFocus;
                if (currentFocus != null)
                    imm.HideSoftInputFromWindow(currentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }
    }
}
