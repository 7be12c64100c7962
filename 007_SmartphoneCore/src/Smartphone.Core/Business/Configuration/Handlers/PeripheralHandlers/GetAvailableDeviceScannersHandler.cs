/*
 * Reads the list of available scanners from the multiple-scanner provider and stores it as a JSON
 * array under PropertyName.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
	public class GetAvailableDeviceScannersHandler : DynamicFormActionHandler
	{
        public string PropertyName { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var provider = ServiceRegistry.RequestService<IMultipleScannerProvider>();

            // A missing provider or a null list leaves the property bag untouched, and the handler
            // still returns Continue. An empty list is still written, as an empty array.
            var scanners = provider?.GetScanners();

            if(scanners != null)
            {
                context.UpdateBag(UpdateSource, PropertyName, JArray.FromObject(scanners));
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
	}
}
