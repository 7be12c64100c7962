/*
 * Lets configured handlers rewrite a scanned barcode. The code is put into TemporaryProperty, each
 * handler in ManipulationHandlers runs against the context in order, and the value then read back
 * from TemporaryProperty replaces the barcode on the BarcodeData the base Handle took from the
 * action.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class ScanActionManipulateBarcodeHandler : ScanActionHandler
    {
        public string TemporaryProperty { get; set; }

        public List<IDynamicFormActionHandler> ManipulationHandlers { get; set; }

        protected override async Task<bool> ProcessBarcodeScan(BarcodeData barcode, EvaluationContext context)
        {
            if (!string.IsNullOrEmpty(TemporaryProperty))
            {
                context.UpdateBag(UpdateSource, TemporaryProperty, barcode.Barcode, false, false);
            }

            if (ManipulationHandlers != null)
            {
                foreach (var handler in ManipulationHandlers)
                {
                    handler.SetProfilerRun(ProfilerRun);
                    // Each handler gets a new BarcodeScanned action rather than the incoming one.
                    // The first Halt ends the loop and leaves the barcode unchanged.
                    var result = await handler.CallHandler(new DynamicFormAction(ActionType.BarcodeScanned), context);
                    if (result.Result == HandlerResults.Halt)
                    {
                        return false;
                    }
                }
            }

            if (!string.IsNullOrEmpty(TemporaryProperty))
            {
                var value = context.GetProperty(TemporaryProperty, ContextSource, false);
                // A null property value becomes an empty barcode.
                barcode.SetBarcode(value != null ? value.ToString() : string.Empty);
            }

            return true;
        }
    }
}
