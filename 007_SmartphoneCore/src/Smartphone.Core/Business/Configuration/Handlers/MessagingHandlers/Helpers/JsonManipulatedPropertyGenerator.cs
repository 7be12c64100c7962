/*
 * Reads PropertyName from the property bag or the current item. When a value is found, it passes
 * the value with the context to Manipulator and returns the transformed result. A missing value
 * gives null without calling the manipulator.
 */
using Smartphone.Core.Business.Configuration.Handlers.JsonHandlers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class JsonManipulatedPropertyGenerator : PropertyGenerator
	{
		public bool UsePropertyBagAsSource { get; set; }
		public string PropertyName { get; set; }

		public JsonManipulator Manipulator { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			var source = context.GetSourceForItem(null, !UsePropertyBagAsSource);
			var value = context.GetProperty(PropertyName, source);			
						
			if (value != null)
			{
				// Manipulator is called without a null check, so it must be set whenever the
				// property can be found.
				return Manipulator.ManipulateJson(context, value);
			}

			return null;
		}
	}
}
