/*
 * Reverse of StringContainsCondition: passes when the value's text appears inside the comparison
 * value, ignoring case, so value ab passes against xAbc; empty input on either side fails.
 */
using System;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class StringIsContainedCondition : ValueConditionBase
    {
        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            string comparisonValue = GetComparisonValue(context);

            if (value == null || string.IsNullOrEmpty(value.ToString()))
                return false;

            if (string.IsNullOrEmpty(comparisonValue))
                return false;

            return comparisonValue.ToLower().Contains(value.ToString().ToLower());
        }
    }
}
