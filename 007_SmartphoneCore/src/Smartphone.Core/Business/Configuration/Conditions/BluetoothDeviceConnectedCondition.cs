using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    /// <summary>
    /// Evaluates whether a bluetooth device of the given type is connected.
    /// </summary>
    public class BluetoothDeviceConnectedCondition : ConditionBase
    {
        public DeviceType DeviceType { get; set; }

        /// <inheritdoc />
        public override bool Evaluate(EvaluationContext ec, object value)
        {
            // False when no bluetooth provider is registered or no device of DeviceType is
            // current. The value argument is not used.
            return ServiceRegistry.RequestService<IBluetoothProvider>()?.GetCurrentDevice(DeviceType) != null;
        }
    }
}
