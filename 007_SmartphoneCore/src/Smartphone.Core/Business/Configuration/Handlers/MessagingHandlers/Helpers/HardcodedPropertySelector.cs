/*
 * Turns the configured Value into a JSON token through JToken.FromObject for list selections. A
 * null Value is rejected with InvalidDataException rather than producing a null token.
 */
using System.IO;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class HardcodedPropertySelector : IPropertySelector
	{
		public string MessagePropertyName { get; set; }
		public string PropertyName { get; set; }
		public object Value { get; set; }

		public JToken GetProperty(EvaluationContext context)
		{
			if (this.Value == null)
			{
				throw new InvalidDataException("You must supply a value for a hardcoded property selector");
			}

            return JToken.FromObject(this.Value);
		}
	}
}
