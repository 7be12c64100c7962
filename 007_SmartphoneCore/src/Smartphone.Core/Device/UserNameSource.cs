/*
 * Where the user name comes from at startup: the default source, the IMEI or the device id.
 */
namespace Smartphone.Core.Device
{
    public enum UserNameSource
    {
        Default,
        IMEI,
        DeviceId
    }

}
