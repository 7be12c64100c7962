namespace Smartphone.Core.Device.Scanning.Bluetooth.RS507
{
    public enum Rs507CommandValidityState
    {
        Valid,
        Invalid,
        InvalidChecksum,
        IncompleteMessage
    }
}
