/*
 * Passes when a date falls on today's local date, whatever its time of day.
 */
using System;
using System.Globalization;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class TimeIsTodayCondition : ConditionBase
    {
        public override bool Evaluate(EvaluationContext context, object value)
        {
            // A JSON object is read through its PropertyName field, and a JSON value is converted
            // to DateTime directly.
            if (value is JObject jObject)
            {
                JObjectConditionValueSelector valueSelector = new JObjectConditionValueSelector(jObject);
                DateTime timeValue = valueSelector.GetDateTime(this.PropertyName);

                return timeValue.Date == DateTime.Now.Date;
            }

            if (value is JValue jvalue)
            {
                DateTime val = jvalue.Value<DateTime>();

                return val.Date == DateTime.Now.Date;
            }

            if (value != null)
            {
                // Other inputs are parsed from their text, with current culture first and
                // invariant culture second. Text that cannot be parsed fails.
                string valueStr = value.ToString();

                if (!DateTime.TryParse(valueStr, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out var dateTime)
                    && !DateTime.TryParse(valueStr, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dateTime))
                    return false;

                return dateTime.Date == DateTime.Now.Date;
            }

            // A null value never passes.
            return false;
        }
    }
}
