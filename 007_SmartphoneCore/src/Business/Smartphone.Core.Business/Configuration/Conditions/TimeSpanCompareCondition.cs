/*
 * Compares a duration, counted in whole minutes, against a minute count taken from the comparison
 * value.
 */
using System;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class TimeSpanCompareCondition : ValueConditionBase
    {
        public bool IsLessThan { get; set; }
        public override bool Evaluate(EvaluationContext context, object value)
        {
            string comparisonValue = GetComparisonValue(context);

            if (value == null)
                return false;

            if (!TimeSpan.TryParse(value.ToString(), out var performedTime))
                return false;

            // The cast drops partial minutes. "01:30:45" gives 90.75 minutes, which becomes 90.
            int minutes = (int)performedTime.TotalMinutes;
            int comparisonMinutes = 0;

            // The comparison value must be an integer string. Anything else, such as "1.5", makes
            // the condition false.
            if (!int.TryParse(comparisonValue, out comparisonMinutes))
                return false;

            // Both directions are strict. With 90 against "90", neither mode passes.
            if (!this.IsLessThan)
            {
                return minutes > comparisonMinutes;
            }

            return minutes < comparisonMinutes;
        }
    }
}
