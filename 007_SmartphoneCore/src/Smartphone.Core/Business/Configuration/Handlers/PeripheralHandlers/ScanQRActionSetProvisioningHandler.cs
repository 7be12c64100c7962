/*
 * Passes the whole scanned QR result to the provisioning manager, with no checks here on its
 * content.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class ScanQRActionSetProvisioningHandler : ScanQRActionHandler
    {
        protected override void ProcessQRScan(JToken result, EvaluationContext context)
        {
            ServiceRegistry.RequireService<IProvisioningManager>().Set(result);
        }
    }
}
