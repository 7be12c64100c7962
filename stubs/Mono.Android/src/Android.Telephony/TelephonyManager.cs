// Stand-in for Android.Telephony.TelephonyManager (Mono.Android): the phone's identity, taken from the device settings.
using System;
using Android.Runtime;

namespace Android.Telephony
{
    public partial class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager()
        {
        }

        protected TelephonyManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The device's telephony service, for Context.GetSystemService(TelephonyService).</summary>
        internal static TelephonyManager Default { get; } = new TelephonyManager();

        public virtual string DeviceId => Android.Provider.Settings.Secure.GetString(null, Android.Provider.Settings.Secure.AndroidId);
    }
}
