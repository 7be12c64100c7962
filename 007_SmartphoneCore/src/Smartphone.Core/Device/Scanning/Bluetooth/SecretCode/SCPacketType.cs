/*
 * Lists the packet kinds, ending with the NotYetSupported member.
 */
namespace Smartphone.Core.Device.Scanning.Bluetooth.SecretCode
{
    public enum SCPacketType
    {
        BarcodeScanOff,
        BarcodeScanOn,
        BarcodeRead,
        BarcodeTrigger,
        NotYetSupported
    }
}
