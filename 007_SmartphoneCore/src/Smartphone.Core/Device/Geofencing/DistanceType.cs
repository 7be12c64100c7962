/*
 * Units a geofence distance can be given in; Miles is zero.
 */
namespace Smartphone.Core.Device.Geofencing
{
    public enum DistanceType
    {
        Miles,
        Kilometers,
        Meters
    }
}
