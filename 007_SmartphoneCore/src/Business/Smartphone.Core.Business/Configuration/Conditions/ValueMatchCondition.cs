/*
 * Passes only when two inner conditions both hold.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class ValueMatchCondition : ValueConditionBase
    {
        public ConditionBase OriginalValueCondition { get; set; }
        public ConditionBase ComparisonValueCondition { get; set; }

        public override bool Evaluate(EvaluationContext context, object value)
        {
            string comparisonValue = GetComparisonValue(context);

            // The incoming value is tested against OriginalValueCondition. Only if it passes is
            // ComparisonValueCondition run, and that one is given the resolved comparison string
            // rather than the value.
            if(this.OriginalValueCondition.Evaluate(context, value))
            {
                if (this.ComparisonValueCondition.Evaluate(context, comparisonValue))
                    return true;
            }

            return false;
        }

    }
}
