// Stand-in for the ScannerControlApp enums of Zebra's scanner SDK: the kind of pairing barcode, the Bluetooth protocol and the scanner configuration it sets.
namespace ScannerControlApp
{
    public enum PairingBarcodeType
    {
        PTBarcodeTypeCODE128 = 0,
    }

    public enum BluetoothProtocol
    {
        SSI = 0,
    }

    public enum ScannerConfiguration
    {
        SPPBarcode = 0,
    }
}
