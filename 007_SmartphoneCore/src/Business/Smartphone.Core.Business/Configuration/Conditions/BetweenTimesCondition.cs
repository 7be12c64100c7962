/*
 * Checks that the current local time lies between a start and an end time, both bounds included.
 */
using System;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class BetweenTimesCondition : ValueConditionBase
    {
        public string StartPropertyName { get; set; }
        public string EndPropertyName { get; set; }

        public override bool Evaluate(EvaluationContext context, object value)
        {
            DateTime now = DateTime.Now;
            DateTime start, end;

            // When the value is a JSON object, the bounds are read from its own properties instead
            // of from the context.
            if(value is JObject jObject)
            {
                JObjectConditionValueSelector valueSelector = new JObjectConditionValueSelector(jObject);
                DateTime startValue = valueSelector.GetDateTime(this.StartPropertyName);
                DateTime endValue = valueSelector.GetDateTime(this.EndPropertyName);

                // Inclusive: with a start of 09:00 and an end of 17:00, a current time of exactly
                // 17:00 passes.
                return now >= startValue && now <= endValue;
            }

            // Otherwise both bounds are looked up by name in the evaluation context and converted
            // through TimeHelper.
            start = TimeHelper.GetDateTime(context.GetProperty(this.StartPropertyName, null));
            end = TimeHelper.GetDateTime(context.GetProperty(this.EndPropertyName, null));

            return now >= start && now <= end;
        }
    }
}
