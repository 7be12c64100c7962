/*
 * Always evaluates to true, whatever the context and value.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class HardcodeTrueCondition : ConditionBase
    {
        public override bool Evaluate(EvaluationContext context, object value)
        {
            return true;
        }
    }
}
