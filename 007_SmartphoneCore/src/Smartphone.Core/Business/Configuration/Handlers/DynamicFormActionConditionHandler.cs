/*
 * Hands an action to one handler that a subclass picks from the evaluation context. That handler
 * shares this handler's profiler run, and its result is returned unchanged.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    public abstract class DynamicFormActionConditionHandler : DynamicFormActionHandler
    {
        public abstract IDynamicFormActionHandler GetHandler(EvaluationContext context);

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var handler = GetHandler(context);
            if (handler != null)
            {
                handler.SetProfilerRun(this.ProfilerRun);
                return handler.CallHandler(action, context);
            }
            // With no handler chosen there is nothing to run, so the action chain simply
            // continues.
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
