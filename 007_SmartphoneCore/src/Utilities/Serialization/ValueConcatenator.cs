/*
 * Joins values read from the evaluation context into one display string, with an optional prefix,
 * suffix, per-value format and separators. It returns null when no value produced text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
	
	public class ValueConcatenator
	{
		public ValueConcatenator()
		{
			Separator = " ";
			
			SourcePropertyPaths = new List<Tuple<string, string>>();
		}

		public string PrefixText { get; set; }

		public string SuffixText { get; set; }
		
		public string CustomFormat { get; set; }

		public bool UseCurrentItem { get; set; }

		public EvaluationContextSource? Source { get; set; }

		/// <summary>
		/// Item1 names the property. When Item2 is set, it names a bag property holding a JObject,
		/// and Item1 is read as a key inside that object.
		/// </summary>
		public List<Tuple<string, string>> SourcePropertyPaths { get; set; }

		public string Separator { get; set; }

		public string FinalSeparator { get; set; }
		
		/// <summary>
		/// Return a value for this context
		/// </summary>
		public string GetValue(EvaluationContext context)
		{
			var results = new String[SourcePropertyPaths.Count];
			var added = 0;
			
			foreach(var prop in SourcePropertyPaths)
			{
				object value;
				
				var source = context.GetSourceForItem(Source, UseCurrentItem);
				
				if (String.IsNullOrEmpty(prop.Item2))
				{
					value = context.GetProperty(prop.Item1, source);
				}
				else
				{
					// If the container is not a JObject, the entry is skipped entirely.
					var json = context.GetProperty(prop.Item2, source) as JObject;
					if (json == null)
					{
						continue;
					}
					value = json.Value<object>(prop.Item1);
				}
				
				if (value != null)
				{
					if (value is JToken asToken && asToken.Type == JTokenType.Date)
					{
                        IDeviceInfoService deviceService = ServiceRegistry.RequestService<IDeviceInfoService>();
						DateTime date = (DateTime)asToken;
						// On iPhone with a Thai Buddhist culture calendar, the date's parts are
						// read as Buddhist-era values: year 2024 becomes Gregorian 1481, which
						// that calendar displays as 2024 again.
						if (deviceService?.Platform == "iPhone" && CultureInfo.CurrentCulture.Calendar is ThaiBuddhistCalendar thaiCalendar)
						{
							value = thaiCalendar.ToDateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, 0);
						}						
					}
					
					// CustomFormat is applied to each value separately, so it refers to the value
					// as {0}; empty texts are dropped and not counted.
					var resultStr = !String.IsNullOrEmpty(CustomFormat) ? String.Format(CustomFormat, value) : value.ToString();
					
					if(!String.IsNullOrEmpty(resultStr))
					{
						results[added++] = resultStr;
					}
				}
			}
			
			if(added == 0)
			{
				return null;
			}
			
			var builder = new StringBuilder();
			if (!String.IsNullOrEmpty(PrefixText))
			{
				builder.Append(PrefixText);
			}
			
			builder.Append(results[0]);
			
			if(added > 1)
			{
				var useSeparator = !String.IsNullOrEmpty(Separator) || !String.IsNullOrEmpty(FinalSeparator);
				
				// Example: texts A, B and C with Separator ", " and FinalSeparator " and " give
				// "A, B and C"; with no FinalSeparator, finalIndex is -1 and only Separator is
				// used.
				var finalIndex = String.IsNullOrEmpty(FinalSeparator) ? -1 : added - 1;
				
				for (var i = 1; i < added; i++)
				{
					if(useSeparator)
					{
						builder.Append(i == finalIndex ? FinalSeparator : Separator);
					}
					
					builder.Append(results[i]);
				}				
			}
			
			if (!String.IsNullOrEmpty(SuffixText)) {
				builder.Append(SuffixText);
			}
			
			return builder.ToString();
		}
	}
}
