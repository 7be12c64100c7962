/*
 * Passes when a date falls after today, or on or after today when AllowToday is set. Only the date
 * parts are compared.
 */
using System;
using System.Globalization;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class TimeIsLaterThanTodayCondition : ConditionBase
    {
        public bool AllowToday { get; set; }
        public override bool Evaluate(EvaluationContext context, object value)
        {
            // The input is taken in one of three shapes. For a JSON object, the date is read from
            // the property named PropertyName. A JSON value is converted directly. Anything else
            // is parsed from its text.
            if (value is JObject jObject)
            {
                JObjectConditionValueSelector valueSelector = new JObjectConditionValueSelector(jObject);
                DateTime timeValue = valueSelector.GetDateTime(this.PropertyName);

                if(!AllowToday)
                {
                    // Strictly later: a date equal to today fails here but passes when AllowToday
                    // is true.
                    return timeValue.Date > DateTime.Now.Date;
                }

                return timeValue.Date >= DateTime.Now.Date;
            }

            if (value is JValue jvalue)
            {
                DateTime val = jvalue.Value<DateTime>();

                if (!AllowToday)
                {
                    return val.Date > DateTime.Now.Date;
                }

                return val.Date >= DateTime.Now.Date;
            }

            if (value != null)
            {
                string valueStr = value.ToString();

                // Current culture is tried first and invariant culture second, and text that
                // cannot be parsed yields false.
                if (!DateTime.TryParse(valueStr, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out var dateTime)
                    && !DateTime.TryParse(valueStr, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dateTime))
                    return false;

                if (!AllowToday)
                {
                    return dateTime.Date > DateTime.Now.Date;
                }

                return dateTime.Date >= DateTime.Now.Date;
            }

            // A null value never passes.
            return false;
        }
    }
}
