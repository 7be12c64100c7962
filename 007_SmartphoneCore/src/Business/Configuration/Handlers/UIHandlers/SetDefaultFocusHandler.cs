using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class SetDefaultFocusHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (!(context.CurrentProcess is IProcess process))
            {
                return Task.FromResult(new HandlerResult(HandlerResults.Halt));
            }

            // Passing null instead of a control name signals a focus change with no named target.
            // A missing process halts the chain.
            process.SignalFocusChange(null);

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
