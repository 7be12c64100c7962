/*
 * Device kinds for Bluetooth connections; Barcode and BluetoothPrinter are aliases of Scanner and
 * Printer.
 */
namespace Smartphone.Core.Device.Scanning
{
    public enum DeviceType
    {
        Unknown,
        Scanner,
        Printer,
        Barcode = Scanner,
        BluetoothPrinter = Printer
    }
}
