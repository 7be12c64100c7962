/*
 * Moves the shared dynamic-form view model back one page and reports Branch rather than Continue.
 */
using System.Threading.Tasks;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class BackPageNavigationHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            // If no view model is registered, no page changes but Branch is still returned.
            viewModel?.MoveBack(false);

            return Task.FromResult(new HandlerResult(HandlerResults.Branch));
        }
    }
}
