/*
 * Decides whether the time from the passed value up to the comparison time is shorter or longer
 * than CompareSpan. Both strings are parsed first with the current culture and then with the
 * invariant culture, and times without a zone are read as local. A null value, or either side
 * failing to parse, gives false.
 */
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class CompareTimeDifferenceAgainstSpanCondition : ValueConditionBase
	{
		public bool IsLessThan { get; set; }
		public TimeSpan CompareSpan { get; set; }

		public override bool Evaluate(EvaluationContext context, object value)
		{
			if (value == null)
				return false;

			string val = value as string ?? value.ToString();

			DateTime actualTime;
			if (!DateTime.TryParse(val, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out actualTime)
				&& !DateTime.TryParse(val, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out actualTime))
				return false;

			string compVal = GetComparisonValue(context);

			DateTime compTime;
			if (!DateTime.TryParse(compVal, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out compTime)
				&& !DateTime.TryParse(compVal, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out compTime))
				return false;

			// This is positive when the comparison time is later than the value. For example, a
			// value of 10:00 and a comparison of 10:45 give 45 minutes, so a one-hour CompareSpan
			// with IsLessThan set returns true.
			TimeSpan diff = compTime - actualTime;

			// Both comparisons are strict, so a difference exactly equal to CompareSpan is false
			// in either mode.
			if (IsLessThan)
				return (diff < CompareSpan);
			else
				return (diff > CompareSpan);
		}
	}
}
