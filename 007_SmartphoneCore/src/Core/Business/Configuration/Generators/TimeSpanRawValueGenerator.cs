/*
 * Computes the time between two moments, each taken from a context property or the current time,
 * and returns it as a TimeSpan. The result is null when a needed property is missing or either
 * date equals DateTime.MinValue. The comparison time is subtracted from the first time.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Generators
{
    public class TimeSpanRawValueGenerator : ValueGenerator
    {
        public string PropertyName { get; set; }

        public EvaluationContextSource? Source { get; set; }

        public bool ReverseWhenOver { get; set; }

        /// <summary>
        /// Property name to compare to.
        /// </summary>
        public string ComparePropertyName { get; set; }

        public EvaluationContextSource? CompareSource { get; set; }

        public bool UseCurrentTime { get; set; }

        public bool UseCurrentTimeAsComparison { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            // The current local time is the default and is kept when UseCurrentTime is set.
            var propDateTime = DateTime.Now;
            if (!UseCurrentTime)
            {
                var prop = context.GetProperty(PropertyName, Source);
                if (prop != null)
                {
                    propDateTime = TimeHelper.GetDateTime(prop);
                }
                else
                {
                    return null;
                }
            }

            var compareDateTime = DateTime.Now;
            if (!UseCurrentTimeAsComparison)
            {
                var compareValue = context.GetProperty(ComparePropertyName, CompareSource);
                if (compareValue != null)
                {
                    compareDateTime = TimeHelper.GetDateTime(compareValue);
                }
                else
                {
                    return null;
                }
            }

            // A converted value equal to DateTime.MinValue is treated as no date.
            if (propDateTime == DateTime.MinValue || compareDateTime == DateTime.MinValue)
            {
                return null;
            }

            // For 10:00 against 09:30 this is +30 minutes; for 09:30 against 10:00 it is -30
            // minutes.
            var timeSpan = propDateTime - compareDateTime;

            // When the first time is earlier, ReverseWhenOver swaps the operands, giving +30
            // minutes for 09:30 against 10:00; otherwise the negative span is returned as it is.
            if (compareDateTime > propDateTime)
            {
                // Difference is negative
                if (ReverseWhenOver)
                {
                    timeSpan = compareDateTime - propDateTime;
                }
                else
                {
                    return timeSpan;
                }
            }

            return timeSpan;
        }

        public override IEnumerable<string> GetDependencyProperties()
        {
            // Empty property names are left out of the dependency list.
            if (!string.IsNullOrEmpty(PropertyName))
                yield return PropertyName;

            if (!string.IsNullOrEmpty(ComparePropertyName))
                yield return ComparePropertyName;
        }
    }
}
