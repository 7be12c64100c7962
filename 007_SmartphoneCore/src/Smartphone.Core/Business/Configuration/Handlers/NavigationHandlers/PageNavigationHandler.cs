/*
 * Switches the current process to DestinationPage and returns Branch, or returns Halt when the
 * context has no current IProcess.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class PageNavigationHandler : DynamicFormActionHandler, IFormActionNavigationHandler
    {
        public string DestinationPage { get; set; }


        public override Task<HandlerResult> Handle(Actions.DynamicFormAction action, EvaluationContext context)
        {
            var iWorker = context.CurrentProcess as IProcess;
            if (iWorker == null)
            {
                return Task.FromResult<HandlerResult>(new HandlerResult(HandlerResults.Halt));
            }

            // The second argument is true only for NavigateBack and NavigateInit. Every other
            // action type, including NavigateNext, passes false.
            iWorker.SwitchPage(this.DestinationPage, action.ActionType == Actions.ActionType.NavigateBack || action.ActionType == Actions.ActionType.NavigateInit);

            return Task.FromResult<HandlerResult>(new HandlerResult(HandlerResults.Branch));
        }
    }
}
