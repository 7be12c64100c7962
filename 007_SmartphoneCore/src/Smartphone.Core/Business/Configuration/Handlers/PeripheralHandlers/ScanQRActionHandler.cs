/*
 * Base for QR-scan actions. After confirming camera permission, it asks the form navigator to scan
 * a QR code and hands the resulting JToken to the subclass's ProcessQRScan.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public abstract class ScanQRActionHandler : DynamicFormActionHandler
    {
        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var fn = ServiceRegistry.RequestService<IFormNavigator>();
            // Without a form navigator nothing is scanned and the chain continues.
            if (fn != null)
            {
                var hasPermission = await InitateCameraScanActionHandler.HasCameraPermission();
                if (!hasPermission)
                {
                    // Denied permission halts before any scan.
                    return new HandlerResult(HandlerResults.Halt);
                }

                var result = await fn.ScanQRCode();
                ProcessQRScan(result, context);
            }

            return new HandlerResult(HandlerResults.Continue);
        }

        protected abstract void ProcessQRScan(JToken result, EvaluationContext context);
    }
}
