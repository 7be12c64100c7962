/*
 * Bluetooth printer and scanner models with explicit values from zero to eight; the short names
 * after ESCPos are aliases that share the values of the full names.
 */
namespace Smartphone.Core.Device.Scanning.Bluetooth
{
    public enum BluetoothModel
    {
        //Default
        Unknown = 0,
        //ZebraPrinter KeyWords
        ZebraPrinterZPL = 1,
        ZebraPrinterCPCL = 2,
        WoosimPrinter = 3,
        //Brother
        BrotherPrinter = 4,
        //Secret Code
        SecretCodeScanner = 5,
        RS507Scanner = 6,
        TechSolutions1062Scanner = 7,
        ESCPos = 8,
        Zebra = ZebraPrinterZPL,
        Woosim = WoosimPrinter,
        Brother = BrotherPrinter,
        SecretCode = SecretCodeScanner,
        RS507 = RS507Scanner,
    }
}
