using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
	/// <summary>
	/// This Handler stores the complete JObject of the action's data to a property in the property bag
	/// </summary>
	public class ActionDataSetObjectHandler : DynamicFormActionHandler
	{
		public string ResultProperty { get; set; }

		public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			// Only a JObject payload is stored; arrays, scalars and null data leave the bag
			// untouched.
			if(action.Data is JObject)
			{
				context.UpdateBag(UpdateSource, ResultProperty, action.Data);
			}

			// Always continues, whether or not anything was stored.
			return Task.FromResult(new HandlerResult(HandlerResults.Continue));
		}
	}
}
