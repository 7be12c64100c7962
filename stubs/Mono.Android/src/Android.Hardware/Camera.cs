// Stand-in for Android.Hardware.Camera and Android.Hardware.Usb.UsbManager (Mono.Android): the legacy camera's parameters and the USB service type.
using System;
using Android.Runtime;

namespace Android.Hardware
{
    public partial class Camera : Java.Lang.Object
    {
        private Parameters _parameters = new Parameters();

        protected Camera(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Parameters GetParameters() => new Parameters { FlashMode = _parameters.FlashMode };

        public virtual void SetParameters(Parameters @params) => _parameters = @params;

        public partial class Parameters : Java.Lang.Object
        {
            internal Parameters()
            {
            }

            public virtual string FlashMode { get; set; } = "off";
        }
    }
}

namespace Android.Hardware.Usb
{
    [Register("android/hardware/usb/UsbManager", DoNotGenerateAcw = true)]
    public partial class UsbManager : Java.Lang.Object
    {
        protected UsbManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
