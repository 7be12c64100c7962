/*
 * Returns the object held in Value unchanged on every call, and a null Value yields null.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class HardcodedPropertyGenerator : PropertyGenerator
	{
		public object Value { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			return Value;
		}
	}
}
