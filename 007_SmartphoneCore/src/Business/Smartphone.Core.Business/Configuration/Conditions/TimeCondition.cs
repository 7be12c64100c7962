/*
 * Compares a date/time value against either the current time or a time resolved from the property
 * bag.
 */
using System;
using System.Globalization;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class TimeCondition : ValueConditionBase
    {
        public bool IsEarlier { get; set; }

        public override bool Evaluate(EvaluationContext context, object value)
        {
            if (value == null)
                return false;

            // Now is the reference time unless PropertyBagComparisonValue is set.
            DateTime comparisonTime = DateTime.Now;

            if (!string.IsNullOrEmpty(this.PropertyBagComparisonValue))
            {
                string comparisonValue = this.GetComparisonValue(context);
                string comparisonValueStr = comparisonValue;

                // Current culture is tried first and invariant culture second. Strings without an
                // offset are read as local time. If both attempts fail, the condition is false.
                if (!DateTime.TryParse(comparisonValueStr, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out comparisonTime)
                    && !DateTime.TryParse(comparisonValueStr, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out comparisonTime))
                {
                    return false;
                }
            }

            // The value itself is parsed the same way, and a value that cannot be parsed also
            // makes the result false.
            string valueStr = value as string ?? value.ToString();
            DateTime timeToCompare;

            if (!DateTime.TryParse(valueStr, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out timeToCompare)
                    && !DateTime.TryParse(valueStr, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out timeToCompare))
                return false;

            // IsEarlier asks whether the reference time comes before the value. With now at 09:00
            // and a value of "10:00", IsEarlier passes and the default mode fails. Equal times
            // fail in both modes.
            if(this.IsEarlier)
            {
                return comparisonTime < timeToCompare;
            }

            return comparisonTime > timeToCompare;
        }
    }
}
