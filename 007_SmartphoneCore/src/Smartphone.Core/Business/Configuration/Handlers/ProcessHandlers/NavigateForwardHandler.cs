/*
 * Hands control back to the parent process. It first sends the parent a ReturnFromProcessNavigate
 * action, then advances it with MoveNext(true) unless that action's result was Branch or
 * ProcessComplete.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    public class NavigateForwardHandler : ProcessActionHandler
    {
        public async override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            // With no parent process there is nothing to return to, so the handler still reports
            // success.
            if (context.ParentProcess == null)
                return true;
            var result = await context.ParentProcess.ProcessEvent(new DynamicFormAction(ActionType.ReturnFromProcessNavigate));
            if (result.Result != HandlerResults.Branch && result.Result != HandlerResults.ProcessComplete)
                await context.ParentProcess.MoveNext(true);

            return true;
        }
    }
}
