using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class SetScannerStateHandler : DynamicFormActionHandler
    {
        public bool Enabled { get; set; }

        public override Task<HandlerResult> Handle(
            DynamicFormAction action, EvaluationContext context)
        {
            // Unlike the scan view handlers, a missing shared view model is tolerated: the call is
            // skipped and the chain continues.
            ServiceRegistry.RequestService<IDynamicFormViewModelShared>()?
                .SetScannerState(Enabled);

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
