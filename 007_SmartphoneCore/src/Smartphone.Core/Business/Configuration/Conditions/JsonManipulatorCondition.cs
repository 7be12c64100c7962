/*
 * Runs the manipulator over the passed value, writing to ResultProperty, and then evaluates the
 * nested Condition through the context. The manipulation must happen first, and the nested
 * condition receives a null value.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Handlers.JsonHandlers;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class JsonManipulatorCondition : ValueConditionBase
	{
		public JsonManipulator Manipulator { get; set; }
		public string ResultProperty { get; set; }
		public ICondition Condition { get; set; }
		
		public override bool Evaluate(EvaluationContext context, object value)
		{
			Manipulator.ManipulateJson(context, value, ResultProperty);
			return context.Evaluate(Condition, null);
		}
	}
}
