/*
 * Converts between DateTime values and their tick counts. The input is read from a property whose
 * source GetSourceForItem picks from RetrievePropertyFromCurrentItem, and the result is null when
 * the property is missing or does not parse.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    using System;
    using System.Globalization;
    using Smartphone.Core.Business.DynamicForms;

    public class TicksToDateTimePropertyGenerator : PropertyGenerator
    {
        public string TicksPropertyName { get; set; }
        public bool RetrievePropertyFromCurrentItem { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            var source = context.GetSourceForItem(null, RetrievePropertyFromCurrentItem);

            object datetimeObj = context.GetProperty(TicksPropertyName, source);

            if (datetimeObj != null && Int64.TryParse(datetimeObj.ToString(), out var ticks))
            {
                // The DateTime has Kind Unspecified, and ticks outside DateTime's range make the
                // constructor throw. Example: 0 gives DateTime.MinValue.
                return new DateTime(ticks);
            }

            return null;
        }
    }

    public class DateTimeToTicksPropertyGenerator : PropertyGenerator
    {
        public string DateTimePropertyName { get; set; }
        public bool RetrievePropertyFromCurrentItem { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            var source = context.GetSourceForItem(null, RetrievePropertyFromCurrentItem);

            object datetimeObj = context.GetProperty(DateTimePropertyName, source);

            if (datetimeObj != null)
            {
                // Parsed with the current culture first, then with the invariant culture; null
                // only when both fail.
                if (!DateTime.TryParse(datetimeObj.ToString(), out var date))
                {
                    if (!DateTime.TryParse(datetimeObj.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    {
                        return null;
                    }
                }

                // Ticks count 100-nanosecond intervals since DateTime.MinValue, so one second past
                // it gives 10,000,000.
                return date.Ticks;
            }

            return null;

        }
    }
}
