/*
 * Passes whenever the value is not null; an empty string still counts as present.
 */
namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class PropertyExistsCondition : ConditionBase
    {
        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            return value != null;
        }
    }
}
