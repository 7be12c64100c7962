// Stand-in for Android.Bluetooth.BluetoothAdapter (Mono.Android): a type that the Brother binding names in its signatures.
using System;
using Android.Runtime;

namespace Android.Bluetooth
{
    [Register("android/bluetooth/BluetoothAdapter", DoNotGenerateAcw = true)]
    public sealed partial class BluetoothAdapter : Java.Lang.Object
    {
        internal BluetoothAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
