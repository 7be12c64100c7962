/*
 * Switches the shared dynamic form's value manager into form error mode when a form view model is
 * registered, and always returns a default result so the action chain goes on.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class EnableFormErrorModeHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            IDynamicFormViewModelShared dynamicVM = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            dynamicVM?.ValueManager.EnableFormErrorMode();
            return Task.FromResult(new HandlerResult());
        }
    }
}
