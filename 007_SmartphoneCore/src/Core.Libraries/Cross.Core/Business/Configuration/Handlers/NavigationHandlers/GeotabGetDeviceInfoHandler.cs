/*
 * Looks up one Geotab Device by the serial number held in the context. When a device is returned,
 * its serial number is recorded on the shared GeotabManager through SetDeviceId.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class GeotabGetDeviceInfoHandler : GeotabGetInfoHandler
    {
        /// <summary>
        ///     Name of the property to load for the Device Id number.
        /// </summary>
        public string DeviceIdProperty { get; set; }

        public override string GeotabEntityType => "Device";

        public override List<Tuple<String, String, object>> LoadGeotabParams(EvaluationContext context)
        {
            var deviceId = context.GetProperty(DeviceIdProperty);
            // A null or empty id returns null parameters. The value is sent as its string form, so
            // a numeric id in the context also works.
            if ((deviceId != null) && (!String.IsNullOrEmpty(deviceId.ToString())))
            {
                return new List<Tuple<String, String, object>>()
                {
                    new Tuple<string,string,object>(String.Empty, "serialNumber", deviceId.ToString())
                };
            }

            return null;
        }

        /// <summary>
        /// data is the result[0] object chosen by the base class, or null when that element is
        /// missing. This returns true in both cases, so the base class goes on to store or remove
        /// PropertyName.
        /// </summary>
        public override bool ProcessResult(GeotabManager mgr, JToken data, EvaluationContext context)
        {
            if (data != null)
            {
                var deviceId = data.SelectToken("$.serialNumber").Value<string>();
                mgr.SetDeviceId(deviceId);
            }
            return true;
        }
    }
}
