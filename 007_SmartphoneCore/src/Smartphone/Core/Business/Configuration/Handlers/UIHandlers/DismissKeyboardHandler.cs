/*
 * Hides the on-screen keyboard through the device management service when one is registered, and
 * always reports Continue, so the action chain goes on whether or not a keyboard was dismissed.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class DismissKeyboardHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            IDeviceManagement deviceManagement = ServiceRegistry.RequestService<IDeviceManagement>();
            if (deviceManagement != null)
                deviceManagement.DismissKeyboard();
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
