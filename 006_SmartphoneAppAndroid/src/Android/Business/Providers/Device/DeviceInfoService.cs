/*
 * Reports device, OS and app details and adjusts screen brightness through Android settings and
 * system services. Many properties branch on the SDK level, and hardware identifiers come back
 * empty on Android 10 and later. Permission checks block on the permission task's Result before
 * reading protected values.
 */
using System;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Telephony;
using Java.Lang.Reflect;
using Smartphone.App.Android.Business.Android;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Environment = Android.OS.Environment;
using GpsStatus = Smartphone.Core.Device.Gps.GpsStatus;

namespace Smartphone.App.Android.Business.Providers {
    public class DeviceInfoService : IDeviceInfoService {
        private readonly ContentResolver _contentResolver;
        private string _privateFolder;

        public DeviceInfoService(ContentResolver contentResolver) {
            _contentResolver = contentResolver;
            _privateFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// Below API 23 this always returns true. On newer versions, if the app can't write
        /// settings, it opens the manage-write-settings screen for this package and returns false,
        /// so the current change is skipped.
        /// </summary>
        private bool CheckSystemWritePermission() {
            bool retVal = true;
            if ((int)Build.VERSION.SdkInt >= 23) {
                retVal = Settings.System.CanWrite(ApplicationState.Instance.CurrentActivity);
                if (retVal == false) {
                    Intent intent = new Intent("android.settings.action.MANAGE_WRITE_SETTINGS");
                    intent.SetData(global::Android.Net.Uri.Parse("package:" + ApplicationState.Instance.CurrentActivity.PackageName));
                    ApplicationState.Instance.CurrentActivity.StartActivity(intent);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Switches to manual mode first so that automatic brightness won't override the value.
        /// Percent is scaled to 0–255; for example, 50 gives (int)(255*0.5) = 127. Any exception is
        /// swallowed.
        /// </summary>
        public void SetBrightness(int percentage) {
            try {
                if (CheckSystemWritePermission()) {
                    Settings.System.PutInt(this._contentResolver, Settings.System.ScreenBrightnessMode, (int)ScreenBrightness.ModeManual);
                    var mBrightness = (int)(255 * (percentage / 100f));
                    Settings.System.PutInt(this._contentResolver, Settings.System.ScreenBrightness, mBrightness);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Inverse of SetBrightness: 127/255*100 = 49.8, truncated to 49, so a round trip can lose
        /// one percent.
        /// </summary>
        public int GetBrightness() {
            return (int)(Settings.System.GetInt(this._contentResolver, Settings.System.ScreenBrightness) / 255f * 100);
        }

        /// <summary>
        /// Matches PublicFolderPath, which is empty from API 30.
        /// </summary>
        public bool IsPublicFolderSupported => (int)Build.VERSION.SdkInt < 30;

        public string ModelName => Build.Model;

        public string OSVersion => "Android " + Build.VERSION.Release;
        /// <summary>
        /// Empty on Android 10 and later, when no IPermissionProvider is registered, or when
        /// ReadPhoneState is denied. Reading Result waits for the permission request to finish.
        /// </summary>
        public string IMEI {
            get {
                //Android 10 - identifiers are blocked
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                    return string.Empty;

                var permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
                if (permissionProvider != null) {
                    var tsk = permissionProvider.AssertPermission(PermissionCode.ReadPhoneState);
                    if (tsk == null || tsk.Result == false)
                        return string.Empty;

                    return Application.Context?.GetSystemService(Context.TelephonyService)
                        ?.JavaCast<TelephonyManager>()?.DeviceId ?? string.Empty;
                }

                return string.Empty;
            }
        }
        public string AppVersion {
            get {
                var context = Application.Context;
                var info = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                if (info != null) {
                    return info.VersionName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the secure AndroidId setting, not a hardware serial.
        /// </summary>
        public string SerialNumber => Settings.Secure.GetString(this._contentResolver, Settings.Secure.AndroidId);

        /// <summary>
        /// Below API 26 this returns Build.Serial with no permission check. From API 26 to 28 it
        /// needs ReadPhoneState and returns empty without it or without a provider.
        /// </summary>
        public string HardwareId {
            get {
                //Android 10 - identifiers are blocked
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                    return string.Empty;

                if ((int)Build.VERSION.SdkInt < 26)
                    return Build.Serial;

                var permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
                var tsk = permissionProvider?.AssertPermission(PermissionCode.ReadPhoneState);
                if (tsk == null || tsk.Result == false)
                    return string.Empty;

                return Build.GetSerial();
            }
        }

        /// <summary>
        /// API 28 and later ask LocationManager whether location is on; older versions read the
        /// LocationMode setting. When location is on, the permission provider decides the status,
        /// falling back to NotSupported if none is registered.
        /// </summary>
        public GpsStatus GpsSupport {
            get {
                if ((int)Build.VERSION.SdkInt >= 28) {
                    if (((LocationManager)Application.Context.GetSystemService(Context.LocationService)).IsLocationEnabled == false)
                        return GpsStatus.NotEnabled;
                }
                else {
                    if (Settings.Secure.GetInt(Application.Context.ContentResolver, Settings.Secure.LocationMode) ==
                        (int)SecurityLocationMode.Off) {
                        return GpsStatus.NotEnabled;
                    }
                }
                return ServiceRegistry.RequestService<IPermissionProvider>()?.GpsStatus ?? GpsStatus.NotSupported;

            }
        }

        /// <summary>
        /// Calls the manager's getMobileDataEnabled method by reflection. Any failure goes to
        /// ExceptionHandler and the result stays false.
        /// </summary>
        public bool MobileDataEnabled {
            get {
                bool mobileDataEnabled = false;
                var connectivityManager =
                (global::Android.Net.ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                try {
                    if (connectivityManager != null) {
                        Method m = Java.Lang.Class.ForName(connectivityManager.Class.Name)
                            .GetDeclaredMethod("getMobileDataEnabled", new Java.Lang.Class[0]);
                        m.Accessible = true;
                        mobileDataEnabled = (bool)m.Invoke(connectivityManager, new Java.Lang.Object[0]);
                    }
                }
                catch (Exception e) {
                    ExceptionHandler.ProcessException(e);
                }
                return mobileDataEnabled;
            }
        }

        public string Platform => "Droid";

        public OrientationMode OrientationMode { get; set; }

        /// <summary>
        /// Reads the "bluetooth_address" secure setting; null becomes an empty string.
        /// </summary>
        public string MACAddress => Settings.Secure.GetString(this._contentResolver, "bluetooth_address") ?? string.Empty;

        public string PublicFolderPath {
            get {
                if ((int)Build.VERSION.SdkInt >= 30)
                    return string.Empty;

                return Environment.ExternalStorageDirectory.AbsolutePath;
            }
        }

        public string PrivateFolderPath => this._privateFolder;

        public bool IsGooglePlaySupported { get; set; }

        /// <summary>
        /// Drops the first three segments of the package name and joins the rest in upper case. For
        /// example, "a.b.c.dev.qa" gives "DEV QA", while a name with three or fewer segments gives
        /// "DEFAULT".
        /// </summary>
        public string ApplicationBuildType {
            get {
                string packageName = Application.Context.PackageName;
                if (string.IsNullOrEmpty(packageName) == false) {
                    packageName = string.Join(" ", packageName.Split('.').Skip(3)).ToUpper();
                }

                if (string.IsNullOrEmpty(packageName) == false)
                    return packageName;

                return "DEFAULT";
            }
        }
    }
}
