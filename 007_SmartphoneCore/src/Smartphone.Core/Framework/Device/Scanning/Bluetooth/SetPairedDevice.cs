/*
 * Makes the Bluetooth device named in configuration the active paired device and tells the user
 * the outcome with a notification.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Framework;

using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    /// <summary>
    /// Sets the paired Bluetooth device via the configuration manager
    /// </summary>
    public class SetPairedDeviceHandler : SharedActionHandler
    {
        /// <summary>
        /// Direct the Bluetooth Provider to set the paired device.
        /// </summary>
        /// <param name="context">The evaluation context</param>
        /// <returns></returns>
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var btProvider = ServiceRegistry.RequestService<IBluetoothProvider>();
            var configManager = ServiceRegistry.RequestService<IConfigurationManager>();
            var result = false;

            // Missing services return false before any notification is shown.
            if (btProvider == null || configManager == null)
            {
                return Task.FromResult(false);
            }
            
            // An empty configured name leaves result false, which leads to the error notification.
            if (!string.IsNullOrEmpty(configManager.BluetoothDeviceName))
            {
                // The device is built from the configured name and model only, with an empty
                // second constructor argument.
                var btDevice = new BluetoothDevice(configManager.BluetoothDeviceName, string.Empty);

                btDevice.Model = configManager.BluetoothDeviceModel;
                result = btProvider.SetPairedDevice(btDevice);
            }

            if (result)
            {
                // Success and failure each produce a notification. The failure text ends with the
                // configured name, which may be empty.
                ServiceRegistry.RequireService<Framework.INotificationService>().ShowNotification(new Business.Configuration.Controls.DynamicControlMessage { LCID = "*", Message = "Set active Bluetooth device " + configManager.BluetoothDeviceName + " successfully.", Caption = "Set Active Device" });
            }
            else 
            {
                ServiceRegistry.RequireService<Framework.INotificationService>().ShowNotification(new Business.Configuration.Controls.DynamicControlMessage { LCID = "*", Message = "Unable to set active Bluetooth device " + configManager.BluetoothDeviceName, Caption = "Error" });
            }
            // Returns the provider's result, or false when no name was configured.
            return Task.FromResult(result);
        }
        
    }

}
