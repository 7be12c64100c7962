// Stand-in for what the device camera sees: the host runner presents a barcode, and the Evsanix SDK's camera passes it on.
using System;
using com.evsanix.datacapture.barcode.data;
using com.evsanix.datacapture.core.source;

[assembly: Java.Interop.StandIn.JavaLibrary]

namespace EvsanixSdk.Java
{
    public static class EvsanixCamera
    {
        /// <summary>Holds a barcode in front of the camera, e.g. ("CODE128", "ABC-1234").</summary>
        public static void Present(string symbology, string data) =>
            Camera.defaultCamera.present(new Barcode(Enum.Parse<Symbology>(symbology), data));
    }
}
