// Stand-in for Android.Gms.Common (Xamarin.GooglePlayServices): whether Google Play services are usable on the device.
using Android.Content;

namespace Android.Gms.Common
{
    public partial class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
    }

    public partial class GoogleApiAvailability : Java.Lang.Object
    {
        private GoogleApiAvailability()
        {
        }

        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>Host input: the state of Google Play services on the device (a ConnectionResult code); the stand-ins here serve them, so Success.</summary>
        public static int Status { get; set; } = ConnectionResult.Success;

        public virtual int IsGooglePlayServicesAvailable(Context context) => Status;

        public virtual string GetErrorString(int errorCode)
        {
            switch (errorCode)
            {
                case ConnectionResult.Success: return "SUCCESS";
                case ConnectionResult.ServiceMissing: return "SERVICE_MISSING";
                case ConnectionResult.ServiceVersionUpdateRequired: return "SERVICE_VERSION_UPDATE_REQUIRED";
                case ConnectionResult.ServiceDisabled: return "SERVICE_DISABLED";
                default: return "UNKNOWN_ERROR_CODE(" + errorCode + ")";
            }
        }
    }
}
