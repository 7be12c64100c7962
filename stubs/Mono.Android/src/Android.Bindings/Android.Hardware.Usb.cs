// Stand-in for Android.Hardware.Usb.UsbManager (Mono.Android): a type that the Brother binding names in its signatures.
using System;
using Android.Runtime;

namespace Android.Hardware.Usb
{
    [Register("android/hardware/usb/UsbManager", DoNotGenerateAcw = true)]
    public partial class UsbManager : Java.Lang.Object
    {
        internal UsbManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
