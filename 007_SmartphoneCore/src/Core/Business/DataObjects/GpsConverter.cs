/*
 * Adds an extension method that turns a GpsPosition into a JObject, or returns null for a null
 * position. The optional HDOP, satellite count and fix type are written only when they have a
 * value, so absent readings are omitted from the object rather than stored as null.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.DataObjects
{
    public static class GpsConverter
    {
        public static JToken AsJToken(this GpsPosition pos)
        {
            if(pos == null)
            {
                return null;
            }

            var jObj = new JObject();
            jObj.Add("GpsPositionId", pos.GpsPositionId);
            jObj.Add("Latitude", pos.Latitude);
            jObj.Add("Longitude", pos.Longitude);
            jObj.Add("DateCreated", pos.DateCreated);
            jObj.Add("Altitude", pos.Altitude);
            jObj.Add("Speed", pos.Speed);
            jObj.Add("Heading", pos.Heading);
            if (pos.HDOP != null)
                jObj.Add("HDOP", pos.HDOP.Value);
            if (pos.SatellitesInView != null)
                jObj.Add("SatellitesInView", pos.SatellitesInView.Value);
            if (pos.GPSFixType != null)
                jObj.Add("GPSFixType", pos.GPSFixType.Value);

            // Both services are only requested and checked for null. If either is missing, the
            // serial number and hardware id are left out, and the position itself is still
            // returned.
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            var deviceInfo = ServiceRegistry.RequestService<IDeviceInfoService>();
            if (configurationManager != null)
            {
                // Device identifiers are added only when the SendGpsWithDeviceInfo setting is on
                // and a device info service is available.
                bool send = configurationManager.SendGpsWithDeviceInfo;
                if(send && deviceInfo != null)
                {
                    jObj.Add("SerialNumber", deviceInfo.SerialNumber);
                    jObj.Add("HardwareId", deviceInfo.HardwareId);
                }
            }
            return jObj;
        }
    }
}
