/*
 * Fires the software trigger of the scanner on the current process's view model, when that scanner
 * supports one.
 */
using System.Threading.Tasks;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class SoftTriggerScannerHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var process = context.CurrentProcess as IProcess;
            // Halts when the current process is not an IProcess. A missing scanner, or one without
            // soft trigger support, still returns Continue.
            if (process == null)
            {
                return Task.FromResult(new HandlerResult(HandlerResults.Halt));
            }

            var viewModel = process.ParentViewModel;
            if (viewModel?.CurrentScanner != null && viewModel.CurrentScanner.SoftTriggerSupported)
            {
                viewModel.CurrentScanner.SoftTrigger();
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
