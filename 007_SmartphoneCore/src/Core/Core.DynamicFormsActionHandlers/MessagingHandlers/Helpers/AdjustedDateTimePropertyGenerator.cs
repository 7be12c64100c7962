/*
 * Produces the current time shifted by a configured amount, as a DateTime in one class and a
 * DateTimeOffset in the other. Each of the five components comes either from a named context
 * property, parsed to an integer, or from a fixed adjustment when no property name is set. Days,
 * hours, minutes and seconds are added as one TimeSpan to the current UTC or local time, and years
 * are applied afterwards with AddYears.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    using System;
    using Smartphone.Core.Business.DynamicForms;

    public class AdjustedDateTimePropertyGenerator : PropertyGenerator
    {
        public int YearsAdjustment { get; set; }
        public string YearsProperty { get; set; }

        public int DaysAdjustment { get; set; }
        public string DaysProperty { get; set; }

        public int HoursAdjustment { get; set; }
        public string HoursProperty { get; set; }

        public int MinutesAdjustment { get; set; }
        public string MinutesProperty { get; set; }

        public int SecondsAdjustment { get; set; }
        public string SecondsProperty { get; set; }

        public bool UseUtc { get; set; }


        public override object GetValue(EvaluationContext context)
        {
            // A property name, when set, wins over the fixed adjustment even if the property is
            // missing. For example, DaysProperty set but absent gives 0 days, not DaysAdjustment.
            var years = !string.IsNullOrEmpty(YearsProperty) ? ParseValue(context.GetProperty(YearsProperty)) : YearsAdjustment;
            var days = !string.IsNullOrEmpty(DaysProperty) ? ParseValue(context.GetProperty(DaysProperty)) : DaysAdjustment;
            var hours = !string.IsNullOrEmpty(HoursProperty) ? ParseValue(context.GetProperty(HoursProperty)) : HoursAdjustment;
            var minutes = !string.IsNullOrEmpty(MinutesProperty) ? ParseValue(context.GetProperty(MinutesProperty)) : MinutesAdjustment;
            var seconds = !string.IsNullOrEmpty(SecondsProperty) ? ParseValue(context.GetProperty(SecondsProperty)) : SecondsAdjustment;

            if (UseUtc)
            {
                // The TimeSpan constructor throws ArgumentOutOfRangeException if the combined
                // components exceed its range. Example: days 1, hours 3 and the rest 0 gives now
                // plus 27 hours.
                var utc = DateTime.UtcNow + new TimeSpan(days, hours, minutes, seconds);

                if (years != 0)
                {
                    // Years are added after the TimeSpan, so AddYears sees the already shifted
                    // date. A leap day shifted into a non-leap year becomes the last day of
                    // February.
                    utc = utc.AddYears(years);
                }

                return utc;
            }

            var additive = DateTime.Now + new TimeSpan(days, hours, minutes, seconds);
            if (years != 0)
            {
                additive = additive.AddYears(years);
            }

            return additive;
        }

        /// <summary>
        /// Turns a property value into an integer via its ToString and Int32.TryParse. Null, or any
        /// text that is not a whole number such as "2.5", yields 0 rather than failing.
        /// </summary>
        private int ParseValue(object prop)
        {
            if (prop == null)
            {
                return 0;
            }

            if (Int32.TryParse(prop.ToString(), out int val))
            {
                return val;
            }

            return 0;
        }
    }


    /// <summary>
    /// Same computation returning a DateTimeOffset, so the result keeps its offset: zero for UtcNow
    /// and the local offset for Now.
    /// </summary>
    public class AdjustedDateTimeOffsetPropertyGenerator : PropertyGenerator
    {
        public int YearsAdjustment { get; set; }
        public string YearsProperty { get; set; }

        public int DaysAdjustment { get; set; }
        public string DaysProperty { get; set; }

        public int HoursAdjustment { get; set; }
        public string HoursProperty { get; set; }

        public int MinutesAdjustment { get; set; }
        public string MinutesProperty { get; set; }

        public int SecondsAdjustment { get; set; }
        public string SecondsProperty { get; set; }

        public bool UseUtc { get; set; }


        public override object GetValue(EvaluationContext context)
        {
            var years = !string.IsNullOrEmpty(YearsProperty) ? ParseValue(context.GetProperty(YearsProperty)) : YearsAdjustment;
            var days = !string.IsNullOrEmpty(DaysProperty) ? ParseValue(context.GetProperty(DaysProperty)) : DaysAdjustment;
            var hours = !string.IsNullOrEmpty(HoursProperty) ? ParseValue(context.GetProperty(HoursProperty)) : HoursAdjustment;
            var minutes = !string.IsNullOrEmpty(MinutesProperty) ? ParseValue(context.GetProperty(MinutesProperty)) : MinutesAdjustment;
            var seconds = !string.IsNullOrEmpty(SecondsProperty) ? ParseValue(context.GetProperty(SecondsProperty)) : SecondsAdjustment;

            if (UseUtc)
            {
                var utc = DateTimeOffset.UtcNow + new TimeSpan(days, hours, minutes, seconds);

                if (years != 0)
                {
                    utc = utc.AddYears(years);
                }

                return utc;
            }

            var additive = DateTimeOffset.Now + new TimeSpan(days, hours, minutes, seconds);
            if (years != 0)
            {
                additive = additive.AddYears(years);
            }

            return additive;
        }

        private int ParseValue(object prop)
        {
            if (prop == null)
            {
                return 0;
            }

            if (Int32.TryParse(prop.ToString(), out int val))
            {
                return val;
            }

            return 0;
        }
    }
}
