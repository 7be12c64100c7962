using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	/// <summary>
	/// Selects a property of the current item, such as the element of the list a list property generator is building.
	/// </summary>
	public class DefaultPropertySelector : IPropertySelector
	{
		public string MessagePropertyName { get; set; }
		public string PropertyName { get; set; }

		public JToken GetProperty(EvaluationContext context)
		{
			var value = context.GetProperty(this.PropertyName, EvaluationContextSource.CurrentToken);
			return value == null ? null : JToken.FromObject(value);
		}
	}
}
