using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class PauseScanViewHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(
            DynamicFormAction action, EvaluationContext context)
        {
            // Unlike SetScannerStateHandler, this expects an IDynamicFormViewModelShared to be
            // registered, because the result is used without a null check.
            ServiceRegistry.RequestService<IDynamicFormViewModelShared>()
                .SetScanViewState(false);
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }

    public class EnableScanViewHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(
            DynamicFormAction action, EvaluationContext context)
        {
            ServiceRegistry.RequestService<IDynamicFormViewModelShared>()
                .SetScanViewState(true);
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
