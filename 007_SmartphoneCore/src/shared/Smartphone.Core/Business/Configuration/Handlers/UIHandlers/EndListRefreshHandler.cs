/*
 * Ends the list refresh on the current process; when the context's current process is not an
 * IProcess, it halts the action chain instead.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class EndListRefreshHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (!(context.CurrentProcess is IProcess p))
                return Task.FromResult(new HandlerResult(HandlerResults.Halt));

            p.EndListRefresh();
            return Task.FromResult(new HandlerResult());
        }
    }
}
