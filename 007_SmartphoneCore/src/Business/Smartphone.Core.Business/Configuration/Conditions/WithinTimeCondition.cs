/*
 * Tests whether a parsed time lies before, or with IsOutside after, the moment that is TimeSpan
 * from now.
 */
using System;
using System.Globalization;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class WithinTimeCondition : ConditionBase
    {
        public TimeSpan TimeSpan { get; set; }
        public bool IsOutside { get; set; }

        public override bool Evaluate(EvaluationContext context, object value)
        {
            if (value == null)
                return false;

            string valueStr = value as string ?? value.ToString();

            // Text that cannot be parsed with either current or invariant culture makes the
            // condition false.
            if (!DateTime.TryParse(valueStr, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out var dateTime)
                    && !DateTime.TryParse(valueStr, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dateTime))
                return false;

            // With a TimeSpan of 2 hours and now at 10:00, the boundary is 12:00. A value of 11:00
            // is within, and 13:00 is outside.
            DateTime withinTime = DateTime.Now + this.TimeSpan;

            if (!IsOutside)
            {
                // There is no lower bound, so times already in the past also count as within.
                // Equality with the boundary fails in both modes.
                return withinTime > dateTime;
            }

            return dateTime > withinTime;
        }
    }
}
