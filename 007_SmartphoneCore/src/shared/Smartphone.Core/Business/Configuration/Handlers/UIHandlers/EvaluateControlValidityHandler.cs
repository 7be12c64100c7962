/*
 * Runs the shared form's failing validators, then checks whether the form is errored and halts the
 * action chain if it is, so later actions do not run on invalid input.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class EvaluateControlValidityHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            IDynamicFormViewModelShared dynamicVM = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            dynamicVM?.ValueManager.TriggerFailingValidators();

            // With no registered view model nothing was validated, so the chain continues.
            if (dynamicVM != null)
            {
                if (!dynamicVM.ValueManager.IsFormErrored)
                    return Task.FromResult(new HandlerResult());

                return Task.FromResult(new HandlerResult(HandlerResults.Halt));
            }

            return Task.FromResult(new HandlerResult());
        }
    }
}
