using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
	/// <summary>
	/// This Handler stores a string value found in Action Data JObject by the Path property to a value in the property bag for the PropertyName
	/// </summary>
	public class ActionDataSetPathPropertyHandler : DynamicFormActionHandler
	{
		public string PropertyName { get; set; }
		public string Path { get; set; }
		
		public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			// Without a JObject payload or a Path, the raw action data, including null, is stored
			// unchanged.
			var value = action.Data;

			if (action.Data is JObject json && !String.IsNullOrEmpty(Path))
			{
				var path = json.SelectToken(Path);
				// A path that matches nothing stores null, overwriting any earlier value.
				value = path?.Value<string>();
			}
			
			context.UpdateBag(UpdateSource, PropertyName, value);	
			
			return Task.FromResult(new HandlerResult(HandlerResults.Continue));
		}
		
		
	}
}
