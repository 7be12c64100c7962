/*
 * Switches list editing on or off through the shared dynamic form view model. When no view model
 * service is registered, nothing is changed, and the handler continues either way.
 */
using System.Threading.Tasks;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Sets the editing mode for Lists in the current FormControl.
    /// </summary>
    /// <seealso cref="DynamicFormActionHandler" />
    public class SetListEditingStateHandler : DynamicFormActionHandler
    {
        public bool EditingEnabled { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            if (viewModel != null)
            {
                // The configured flag is passed as is, so one handler type both enables and
                // disables editing.
                viewModel.UpdateListEditingState(EditingEnabled);
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
