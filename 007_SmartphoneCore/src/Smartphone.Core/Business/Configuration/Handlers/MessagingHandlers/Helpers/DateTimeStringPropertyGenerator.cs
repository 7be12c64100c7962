/*
 * Formats the current time as a string. PropertyType chooses between UTC, local, date-only and
 * midnight variants, and CustomFormat is applied when it is set. The two GetValue overloads run
 * identical logic and ignore their arguments. One takes a condition-value selector and process,
 * the other an evaluation context.
 */
using System;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class DateTimeStringPropertyGenerator: IPropertyGenerator
	{
		public GeneratedPropertyType PropertyType { get; set; }
		public string CustomFormat { get; set; }
		
		public object GetValue(IConditionValueSelector cvs, IProcessBase process)
		{
			// This default is kept for any PropertyType the switch does not list, such as Guid or
			// GpsPosition, so those still yield a local timestamp.
			DateTimeOffset now = DateTimeOffset.Now;

			switch (this.PropertyType)
			{
				case GeneratedPropertyType.DateTime:
					// The DateTime converts implicitly to DateTimeOffset. A UTC-kind value gets a
					// zero offset, while the local variants below get the local offset.
					now = DateTime.UtcNow;
					break;
				case GeneratedPropertyType.LocalTime:
					now = DateTime.Now;
					break;
				case GeneratedPropertyType.LocalDate:
					now = DateTime.Now.Date;
					break;
				case GeneratedPropertyType.DateTimeOffset:
					now = DateTimeOffset.Now;
					break;
				case GeneratedPropertyType.DateTimeMidnight:
					now = DateTime.Today;
					break;
                case GeneratedPropertyType.DateTimeOffsetMidnight:
                    now = new DateTimeOffset(DateTime.Today);
                    break;
            }

			if (!String.IsNullOrEmpty(CustomFormat))
			{
				return now.ToString(CustomFormat);
			}
			return now.ToString();
		}

		/// <summary>
		/// This overload repeats the selection above without reading the context, so any change to
		/// the time rules must be made in both.
		/// </summary>
		public object GetValue(DynamicForms.EvaluationContext context)
		{
			DateTimeOffset now = DateTimeOffset.Now;

			switch (this.PropertyType)
			{
				case GeneratedPropertyType.DateTime:
					now = DateTime.UtcNow;
					break;
				case GeneratedPropertyType.LocalTime:
					now = DateTime.Now;
					break;
				case GeneratedPropertyType.LocalDate:
					now = DateTime.Now.Date;
					break;
				case GeneratedPropertyType.DateTimeOffset:
					now = DateTimeOffset.Now;
					break;
				case GeneratedPropertyType.DateTimeMidnight:
					now = DateTime.Today;
					break;
                case GeneratedPropertyType.DateTimeOffsetMidnight:
                    now = new DateTimeOffset(DateTime.Today);
                    break;
            }

			if (!String.IsNullOrEmpty(CustomFormat))
			{
				return now.ToString(CustomFormat);
			}
			return now.ToString();
		}
	}
}
