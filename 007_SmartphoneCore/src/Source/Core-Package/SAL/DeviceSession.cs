/*
 * Holds settable details of a device and its logon session, including hardware identifiers, app
 * and OS versions, location, logon time and configuration, with no behaviour of its own.
 */
using System;

namespace Smartphone.Core.SAL
{
    public class DeviceSession
    {
        public string Location { get; set; }

        public string CustomData { get; set; }

        public string Platform { get; set; }

        public string SerialNumber { get; set; }

        public string HardwareId { get; set; }

        public string IMEI { get; set; }

        public string ModelName { get; set; }

        public string DCAppVersion { get; set; }

        public string OSVersion { get; set; }

        public DateTimeOffset LogonTime { get; set; }
        
        public string ConfigurationName { get; set; }

        public string ConfigurationVersion { get; set; }
    }
}
