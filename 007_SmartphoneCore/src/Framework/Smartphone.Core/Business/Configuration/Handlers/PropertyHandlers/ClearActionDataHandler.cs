using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
	/// <summary>
	/// This Handler is used to discard the Action currently being processed and clear the Context's action/data.
	/// </summary>
    public class ClearActionDataHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Clear action
            action.Data = null;
            // Both the action's own data and the context copy are cleared, so nothing after this
            // handler sees the payload.
            context.ClearActionData();

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
