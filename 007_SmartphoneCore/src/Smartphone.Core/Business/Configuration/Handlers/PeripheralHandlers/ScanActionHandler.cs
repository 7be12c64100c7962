using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning;
using System;
using System.Threading.Tasks;


namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    /// <summary>
    /// Base for barcode actions. It writes the scan type and barcode to the bag, lets a subclass
    /// process the scan, then maps the outcome through GetResult.
    /// </summary>
    public abstract class ScanActionHandler : DynamicFormActionHandler
    {
        // Initially, this is how we'll know whether this handler is an event or a value in a set of event handlers.
        // When general events/actions are available, we'll have to distinguish between ones that are only of value
        // within a set and those that are general-purpose actions being set into event handlers. When that happens,
        // we'll likely change this to an enum (if there's only two outcomes, stand-alone and set value).
        public ScanActionHandler()
        {
            ActionInfo = new DynamicFormAction { ActionType = ActionType.BarcodeScanned };
        }

        public string ScanTypePropertyName { get; set; }

        public string BarcodeProperty { get; set; }

        /// <summary>
        /// By default the success flag is ignored and the chain always continues. Subclasses
        /// override this to halt on failure.
        /// </summary>
        public virtual HandlerResult GetResult(bool success)
        {
            return new HandlerResult(HandlerResults.Continue);
        }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var barcode = action.Data as BarcodeData;
            var success = true;
            // Null action data or an empty barcode skips all bag updates and processing, and
            // success stays true.
            if (!string.IsNullOrEmpty(barcode?.Barcode))
            {
                if (!string.IsNullOrEmpty(ScanTypePropertyName))
                {
                    // The scan type is stored as its integer value.
                    context.UpdateBag(UpdateSource, ScanTypePropertyName, (int)barcode.ScanType, false, false);
                }

                if (!string.IsNullOrEmpty(BarcodeProperty))
                {
                    context.UpdateBag(UpdateSource, BarcodeProperty, barcode.Barcode, false, false);
                }

                success = await ProcessBarcodeScan(barcode, context);
            }

            return GetResult(success);
        }

        protected virtual Task<bool> ProcessBarcodeScan(BarcodeData barcode, EvaluationContext context)
        {
            return Task.FromResult(true);
        }
    }
}
