/*
 * Passes when the answer's text equals ComparisonValue, ignoring case.
 */
using Smartphone.Core.Business.DynamicForms;
using System;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class SurveyQuestionCondition : ValueConditionBase
    {
        public override bool Evaluate(EvaluationContext context, object value)
        {
            if (value == null)
                return false;

            // The comparison is ordinal and case-insensitive, so "YES" matches "yes". A null
            // answer fails first.
            if(value.ToString().Equals(this.ComparisonValue, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }
    }
}
