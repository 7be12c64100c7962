/*
 * Builds a string from context values with a ValueConcatenator and stores it under ResultProperty.
 * An extension applies the same concatenator to each element of a JSON array.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
	public class ConcatenatePropertiesHandler : DynamicFormActionHandler
	{
		public ValueConcatenator Concatenator { get; set; }

		public string ResultProperty { get; set; }

		public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			var concatenated = Concatenator.GetValue(context);
			
			// A null or empty result leaves any earlier value of ResultProperty in place.
			if(!String.IsNullOrEmpty(concatenated))
			{
				context.UpdateBag(UpdateSource, ResultProperty, concatenated);
			}

			return Task.FromResult(new HandlerResult(HandlerResults.Continue));
		}
	}

    public static class CollectionFormatHelper
    {
        public static System.Collections.Generic.List<string> FormatArray(this JArray array, EvaluationContext context, ValueConcatenator concatenator)
        {
            var strings = new System.Collections.Generic.List<string>();
            foreach (var arr in array)
            {
                using (context.WithCurrentItem(arr))
				{
					// Set on each pass so GetValue reads from the scoped current item; the flag
					// stays true on the concatenator afterwards, and null texts are still added,
					// so the list keeps the array's length.
					concatenator.UseCurrentItem = true;
					var text = concatenator.GetValue(context);
                    strings.Add(text);
                }
            }
            return strings;
        }
    }
}
