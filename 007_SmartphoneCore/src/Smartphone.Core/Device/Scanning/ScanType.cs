namespace Smartphone.Core.Device.Scanning
{
    public enum ScanType
    {
        Manual = 1,          // manual
        Scanned,             // barcode scan
        Implied,             // implied
        // the symbologies a camera scan may be limited to
        EAN13,
        Code128,
        Code39,
        Code93,
        I2Of5,
        DataMatrix,
        PDF417,
        QR,
        EAN8,
        UPCE,
        ITF14,
        Aztec
    }
}
