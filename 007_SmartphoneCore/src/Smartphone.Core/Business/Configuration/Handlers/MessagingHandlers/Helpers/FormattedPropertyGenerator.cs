/*
 * Turns a property value into display text. It reads PropertyName, optionally converts the value
 * to ConversionType, and formats it with the format string picked from FormatStrings for the
 * current label. Date tokens on iPhone under a Thai Buddhist calendar are rebuilt through that
 * calendar before formatting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class FormattedPropertyGenerator : PropertyGenerator
	{
		public string PropertyName { get; set; }
		public List<DynamicControlLabel> FormatStrings { get; set; }
		public Type ConversionType { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			// A missing property returns null before any format string is resolved.
			object value = context.GetProperty(PropertyName);

			if (value == null)
			{
				return null;
			}

			string formatString = DynamicControlHelpers.CurrentLabel(FormatStrings);

			if (this.ConversionType != null)
			{
				if (!(value is JValue) || ((JValue)value).Type != JTokenType.Null) // Don't convert nulls
				{
					// Convert.ChangeType needs a value implementing IConvertible, which JValue
					// does, and throws if the conversion cannot be made.
					value = Convert.ChangeType(value, this.ConversionType);
				}
			}

			if (value is JToken && ((JToken)value).Type == JTokenType.Date)
			{
				var deviceInfo = ServiceRegistry.RequestService<IDeviceInfoService>();
				var date = ((JToken) value).Value<DateTime>();
				if (deviceInfo?.Platform == "iPhone" && CultureInfo.CurrentCulture.Calendar is ThaiBuddhistCalendar)
				{
					// Workaround Xamarin bug in Thai Culture https://bugzilla.xamarin.com/show_bug.cgi?id=25022
					value = new ThaiBuddhistCalendar().ToDateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, 0);
				}
			}

			// The value fills the {0} placeholder. A format string with no placeholder ignores the
			// value, and a null format string throws.
			return string.Format(formatString, value);
		}		
	}
}
