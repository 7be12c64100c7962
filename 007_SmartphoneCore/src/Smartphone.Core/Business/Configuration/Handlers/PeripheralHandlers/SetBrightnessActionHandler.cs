/*
 * Sets the screen brightness through the device info service, taking the value either from a bag
 * property or from the fixed BrightnessPercentage.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class SetBrightnessHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Gets or sets the brightness as a percentage.
        /// </summary>
        /// <value>
        /// The brightness percentage.
        /// </value>
        public int BrightnessPercentage { get; set; }

        public string BrightnessProperty { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var deviceInfo = ServiceRegistry.RequestService<IDeviceInfoService>();
            // A configured BrightnessProperty takes priority, and BrightnessPercentage is then
            // ignored even if the property holds no value.
            if (!string.IsNullOrEmpty(BrightnessProperty))
            {
                var value = context.GetProperty(BrightnessProperty, ContextSource);
                if (value != null)
                {
                    // The value's text must parse as an int: "70" sets 70, while null, "70.5" or
                    // "high" leaves the brightness unchanged.
                    if (int.TryParse(value.ToString(), out var intVal))
                    {
                        deviceInfo.SetBrightness(intVal);
                    }
                }
            }
            else
            {
                // BrightnessPercentage is 0 when never set, and no range check happens here.
                deviceInfo.SetBrightness(BrightnessPercentage);
            }
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
