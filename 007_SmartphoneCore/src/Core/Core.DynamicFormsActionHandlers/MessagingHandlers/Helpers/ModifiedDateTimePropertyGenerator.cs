/*
 * Takes a date already held in a named context property and returns it shifted, as a DateTime in
 * one class and a DateTimeOffset in the other. The stored value is turned to text and parsed first
 * with the current culture, then with the invariant culture; if both fail, or the property is
 * absent, the result is null. A named TimeSpanProperty supplies the whole shift. Otherwise days,
 * hours, minutes and seconds each come from a named property or a fixed adjustment and are added
 * as one TimeSpan.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    using System;
    using System.Globalization;
    using Smartphone.Core.Business.DynamicForms;

    public class ModifiedDateTimePropertyGenerator : PropertyGenerator
    {
        public string OriginalProperty { get; set; }

        public int DaysAdjustment { get; set; }
        public string DaysProperty { get; set; }

        public int HoursAdjustment { get; set; }
        public string HoursProperty { get; set; }

        public int MinutesAdjustment { get; set; }
        public string MinutesProperty { get; set; }

        public int SecondsAdjustment { get; set; }
        public string SecondsProperty { get; set; }

        public string TimeSpanProperty { get; set; }

        public bool UseUtc { get; set; }


        public override object GetValue(EvaluationContext context)
        {
            var originalValue = context.GetProperty(OriginalProperty);

            if (originalValue == null)
            {
                return null;
            }

            // AssumeLocal treats text without zone information as local time. The current culture
            // is tried first so that user-formatted dates parse, and the invariant pass catches
            // culture-neutral text that the current culture rejects.
            if (!DateTime.TryParse(originalValue.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out DateTime dtModified))
            {
                if (!DateTime.TryParse(originalValue.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dtModified))
                {
                    return null;
                }
            }

            // TimeSpanProperty takes precedence: once it is named, the component adjustments are
            // ignored, and a missing or unparsable value makes the whole result null instead of
            // falling back. Example: "1.02:30:00" adds one day, two hours and thirty minutes.
            if (!string.IsNullOrEmpty(TimeSpanProperty))
            {
                var tsProp = context.GetProperty(TimeSpanProperty);

                if (tsProp == null)
                {
                    return null;
                }

                if (!TimeSpan.TryParse(tsProp.ToString(), out var ts))
                {
                    return null;
                }

                return dtModified + ts;
            }

            // As in the current-time generators, a named property overrides the fixed value even
            // when it is missing or not an integer, in which case it counts as 0.
            var days = !string.IsNullOrEmpty(DaysProperty) ? ParseValue(context.GetProperty(DaysProperty)) : DaysAdjustment;
            var hours = !string.IsNullOrEmpty(HoursProperty) ? ParseValue(context.GetProperty(HoursProperty)) : HoursAdjustment;
            var minutes = !string.IsNullOrEmpty(MinutesProperty) ? ParseValue(context.GetProperty(MinutesProperty)) : MinutesAdjustment;
            var seconds = !string.IsNullOrEmpty(SecondsProperty) ? ParseValue(context.GetProperty(SecondsProperty)) : SecondsAdjustment;

            return dtModified + new TimeSpan(days, hours, minutes, seconds);
        }

        /// <summary>
        /// Converts a value to an integer through ToString and Int32.TryParse, returning 0 for null
        /// or non-integer text.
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
    /// DateTimeOffset counterpart: text without an offset takes the local offset, and the shift
    /// leaves the parsed offset unchanged.
    /// </summary>
    public class ModifiedDateTimeOffsetPropertyGenerator : PropertyGenerator
    {
        public string OriginalProperty { get; set; }

        public int DaysAdjustment { get; set; }
        public string DaysProperty { get; set; }

        public int HoursAdjustment { get; set; }
        public string HoursProperty { get; set; }

        public int MinutesAdjustment { get; set; }
        public string MinutesProperty { get; set; }

        public int SecondsAdjustment { get; set; }
        public string SecondsProperty { get; set; }

        public string TimeSpanProperty { get; set; }

        public bool UseUtc { get; set; }


        public override object GetValue(EvaluationContext context)
        {
            var originalValue = context.GetProperty(OriginalProperty);

            if (originalValue == null)
            {
                return null;
            }

            if (!DateTimeOffset.TryParse(originalValue.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out var dtModified))
            {
                if (!DateTimeOffset.TryParse(originalValue.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dtModified))
                {
                    return null;
                }
            }

            if (!string.IsNullOrEmpty(TimeSpanProperty))
            {
                var tsProp = context.GetProperty(TimeSpanProperty);

                if (tsProp == null)
                {
                    return null;
                }

                if (!TimeSpan.TryParse(tsProp.ToString(), out var ts))
                {
                    return null;
                }

                // Adding a TimeSpan to a DateTimeOffset moves the clock time but keeps Offset as
                // parsed.
                return dtModified + ts;
            }

            var days = !string.IsNullOrEmpty(DaysProperty) ? ParseValue(context.GetProperty(DaysProperty)) : DaysAdjustment;
            var hours = !string.IsNullOrEmpty(HoursProperty) ? ParseValue(context.GetProperty(HoursProperty)) : HoursAdjustment;
            var minutes = !string.IsNullOrEmpty(MinutesProperty) ? ParseValue(context.GetProperty(MinutesProperty)) : MinutesAdjustment;
            var seconds = !string.IsNullOrEmpty(SecondsProperty) ? ParseValue(context.GetProperty(SecondsProperty)) : SecondsAdjustment;

            return dtModified + new TimeSpan(days, hours, minutes, seconds);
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
