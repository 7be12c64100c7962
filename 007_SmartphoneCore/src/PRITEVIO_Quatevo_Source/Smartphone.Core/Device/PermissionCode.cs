namespace Smartphone.Core.Device
{
    public enum PermissionCode
    {
        Phone,
        Storage,
        Camera,
        Location,
        Calendar,
        BackgroundLocation,
        ActivityRecognition
    }
}
