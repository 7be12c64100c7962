/*
 * Reads the current screen brightness from the device info service and stores it in the bag
 * property named by ResultProperty, if one is set. The handler always continues the action chain.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class GetBrightnessHandler : DynamicFormActionHandler
    {
        public string ResultProperty { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var deviceInfo = ServiceRegistry.RequestService<IDeviceInfoService>();

            var val = deviceInfo.GetBrightness();
            // An empty ResultProperty still queries the device, but the reading is discarded.
            if (!string.IsNullOrEmpty(ResultProperty))
            {
                context.UpdateBag(UpdateSource, ResultProperty, val);
            }
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
