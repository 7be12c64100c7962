/*
 * Reads PropertyName from either the property bag or the current item. When that value is a JSON
 * array, it returns the array's first element that passes the non-null check. Any other value, or
 * a missing one, gives null.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{	
	public class FirstOrDefaultPropertyGenerator : PropertyGenerator
	{
		public bool UsePropertyBagAsSource { get; set; }
		public string PropertyName { get; set; }

		public override object GetValue(EvaluationContext context)
		{
		    // UsePropertyBagAsSource is negated before being passed, so true reads the property
		    // bag and false reads the current item.
		    var source = context.GetSourceForItem(null, !UsePropertyBagAsSource);
			var list = context.GetProperty(PropertyName, source) as JArray;

			if (list != null)
			{
				return list.FirstOrDefault(v => v != null);
			}

			return null;
		}
	}
}
