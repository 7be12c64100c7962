/*
 * Reads a value from the evaluation context and hands it to the current process as a manually
 * scanned barcode, then can blank the source property. The process's own result for that scan is
 * returned unchanged to the caller.
 */
using System;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning;

using Serilog;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class SimulateScanActionHandler : DynamicFormActionHandler
    {
        /// <summary>
        ///     Name of the property that is being updated.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        ///     Sets whether or not to clear the original property once it has been consumed.
        /// </summary>
        public bool ClearOriginalProperty { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var scanValue = context.GetProperty(PropertyName, ContextSource);
            // A null property becomes an empty string, so a scan event is raised even when nothing
            // is stored. ScanType.Manual marks the data as a manual scan.
            var scanAction = new DynamicFormAction { ActionType = ActionType.BarcodeScanned, Data = new BarcodeData((scanValue != null ? scanValue.ToString() : null) ?? string.Empty) { ScanType = ScanType.Manual } };

            var handlerInfo = await context.CurrentProcess.ProcessEvent(scanAction).ConfigureAwait(false);

            // Clearing happens only after ProcessEvent has completed, so the property still holds
            // its value while the scan is processed.
            if (ClearOriginalProperty)
            {
                context.UpdateBag(UpdateSource, PropertyName, string.Empty);
            }

            return handlerInfo;
        }
    }
}
