/*
 * Checks whether a value falls on the same calendar day as the resolved comparison value.
 */
using System;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class TimeIsForDayCondition : ValueConditionBase
    {
        public override bool Evaluate(EvaluationContext context, object value)
        {
            string comparisonValue = this.GetComparisonValue(context);

            if (value == null || string.IsNullOrEmpty(value.ToString()))
                return false;

            DateTime comparisonTime;
            // Both strings are parsed with the current culture only, with no invariant fallback.
            if(!DateTime.TryParse(comparisonValue.ToString(), out comparisonTime))
            {
                return false;
            }

            DateTime valueTime;
            if (!DateTime.TryParse(value.ToString(), out valueTime))
            {
                return false;
            }

            // ToLocalTime treats a parsed time with no offset information as UTC and shifts it, so
            // a value near midnight can land on the neighbouring day. The comparison time is not
            // converted.
            return comparisonTime.Date == valueTime.ToLocalTime().Date;
        }
    }
}
