/*
 * Device permissions an app can ask for; each member after the first seven is an alias that shares
 * the value of one of them, so Calender equals Calendar and GpsAccess equals Location.
 */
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
        ActivityRecognition,
        PhoneInformationGathering = Phone,
        ReadPhoneState = Phone,
        WriteExternalStorage = Storage,
        ScanPermission = Camera,
        GpsAccess = Location,
        Calender = Calendar,
        GpsAccessAllTime = BackgroundLocation,
        PhysicalAcivityRecognition = ActivityRecognition
    }
}
