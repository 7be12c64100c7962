using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
	/// <summary>
	/// This Handler is used to clear all the properties from the current context
	/// </summary>
	public class ClearAllPropertiesHandler : DynamicFormActionHandler
	{
		public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			// The null-conditional calls make this a no-op instead of throwing when there is no
			// current process or bag.
			context.CurrentProcess?.PropertyBag?.Clear();
			
			return Task.FromResult(new HandlerResult(HandlerResults.Continue));
		}
	}
}
