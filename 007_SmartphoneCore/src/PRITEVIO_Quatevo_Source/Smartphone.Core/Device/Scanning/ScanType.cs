namespace Smartphone.Core.Device.Scanning
{
    public enum ScanType
    {
        Manual = 1,          // manual
        Scanned,             // barcode scan
        Implied              // implied
    }
}
