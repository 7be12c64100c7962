/*
 * Restores Geotab device and driver data cached on the device and pushes the device serial number
 * and driver name into the shared GeotabManager. If the service registry has no manager, a new one
 * is registered. Each cache file is loaded by a LoadIsolatedStorageHandler into a context
 * property, and that property is read only after the load is awaited. The device is handled before
 * the driver, and the handler returns true whether or not either file yielded a JObject.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class GeotabLoadCachedInfoHandler : SharedActionHandler
    {
        public string DeviceStorageFileName { get; set; }

        public string DevicePropertyName { get; set; }

        public string DriverStorageFileName { get; set; }

        public string DriverPropertyName { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var geotab = ServiceRegistry.RequestService<GeotabManager>();
            if (geotab == null)
            {
                geotab = new GeotabManager();
                ServiceRegistry.RegisterService(typeof(GeotabManager), geotab);
            }
           
            var loadDeviceStorageHandler = new LoadIsolatedStorageHandler()
            {
                PropertyName = this.DevicePropertyName,
                StorageFileName = this.DeviceStorageFileName
            };
            // Passes this handler's InstanceId to the nested handler's profiler run before the
            // nested handler is called.
            loadDeviceStorageHandler.SetProfilerRun(this.InstanceId);
            await loadDeviceStorageHandler.CallHandler(new DynamicFormAction(Actions.ActionType.NavigateNext), context);

            var device = context.GetProperty(this.DevicePropertyName) as JObject;
            if (device != null)
            {
                // A missing serialNumber casts to null and is still handed to SetDeviceId.
                var deviceId = (string)device.SelectToken("$.serialNumber");
                geotab.SetDeviceId(deviceId);
            }

            var loadDriverStorageHandler = new LoadIsolatedStorageHandler()
            {
                PropertyName = this.DriverPropertyName,
                StorageFileName = this.DriverStorageFileName
            };
            loadDriverStorageHandler.SetProfilerRun(this.InstanceId);
            await loadDriverStorageHandler.CallHandler(new DynamicFormAction(Actions.ActionType.NavigateNext), context);

            var driver = context.GetProperty(this.DriverPropertyName) as JObject;
            if (driver != null)
            {
                var driverName = (string)driver.SelectToken("$.name");
                geotab.SetDriverName(driverName);
            }

            return true;
        }
    }
}
