using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
	/// <summary>
	/// Parses the JSON string found at CustomDataField and stores its top-level properties as a new
	/// object under DestinationProperty, replacing any existing value there.
	/// </summary>
	public class ExpandCustomPropertyToObjectJsonListOperation : JsonListOperation
	{
		/// <summary>
		/// Property name of custom laboratory data field to expand
		/// </summary>
		public string CustomDataField { get; set; }

		/// <summary>
		/// Name of the property in which the new JObject should be stored on the data item
		/// </summary>
		public string DestinationProperty { get; set; }

		/// <summary>
		/// Performs this operation
		/// </summary>
		/// <param name="data">The data matched from select token</param>
		/// <param name="initial">The container above or at the select token (e.g. selecting children of an array returns this array)</param>
		/// <param name="context">Context for evaluation (e.g. language)</param>
		public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
		{
			// The list is materialized so that the items changed here are the same instances that
			// are returned.
			var dataList = data.ToList();

			foreach (var item in dataList)
			{
				try
				{
					// CustomDataField is a JSON path here, not a plain property name.
					var customDataStr = item.SelectToken(this.CustomDataField)?.ToString();
					if (customDataStr == null)
					{
						continue;
					}

					var newObject = new JObject();

					var json = customDataStr.ParseJsonIgnoreLineInfo();
					if (json == null)
					{
						continue;
					}

					foreach (var prop in json.Children().OfType<JProperty>())
					{
						object value;

						var data_ = prop.Value;
						if (data_.Type == JTokenType.Array)
						{
							value = data_.Value<JArray>();
						}
						else if (data_.Type == JTokenType.Object)
						{
							value = data_.Value<JObject>();
						}
						else
						{
							// Scalars are stored as strings: 3 becomes "3" and true becomes
							// "True". A JSON null gives null and is skipped.
							value = data_.Value<string>();
						}

						// Add to result JObject: Property -> JValue
						if (value != null)
						{
							JPropertySetter.Default.SetProperty(newObject, prop.Name, value);
						}
					}

					// A parsed object without properties still sets an empty object.
					item[this.DestinationProperty] = newObject;
				}
				catch (Exception)
				{
					// Ignore this item - unparseable data/string
				}
			}

			return dataList;
		}
	}
}
