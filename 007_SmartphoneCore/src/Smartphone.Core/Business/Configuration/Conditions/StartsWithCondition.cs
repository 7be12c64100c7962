/*
 * Case-insensitive prefix and suffix tests of the value's text against the comparison value; an
 * empty or missing comparison value passes every value, including null.
 */
using System;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class StartsWithCondition : ValueConditionBase
    {
        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            string comparisonValue = GetComparisonValue(context);
            return string.IsNullOrEmpty(comparisonValue) || (value != null && value.ToString().ToLower().StartsWith(comparisonValue.ToLower()));
        }
    }

    public class EndsWithCondition : ValueConditionBase
    {
        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            string comparisonValue = GetComparisonValue(context);
            // Example: value Report.PDF with comparison value .pdf passes, since both sides are
            // lowercased.
            return string.IsNullOrEmpty(comparisonValue) || (value != null && value.ToString().ToLower().EndsWith(comparisonValue.ToLower()));
        }
    }
}
