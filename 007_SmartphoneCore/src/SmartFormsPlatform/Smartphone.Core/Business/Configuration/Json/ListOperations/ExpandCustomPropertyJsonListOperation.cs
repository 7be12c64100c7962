using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
	/// <summary>
	/// Parses the JSON string in CustomDataField and copies its top-level properties onto the item
	/// itself, overwriting same-named properties. Items are changed in place.
	/// </summary>
	public class ExpandCustomPropertyJsonListOperation : JsonListOperation
	{
		/// <summary>
		/// Property name of custom laboratory data field to expand
		/// </summary>
		public string CustomDataField { get; set; }


		/// <summary>
		/// Performs this operation
		/// </summary>
		/// <param name="data">The data matched from select token</param>
		/// <param name="initial">The container above or at the select token (e.g. selecting children of an array returns this array)</param>
		/// <param name="context">Context for evaluation (e.g. language)</param>
		public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
		{
			foreach (var item in data)
			{
				// A failure skips only the rest of this item; properties already copied onto it
				// stay.
				try
				{
					string customData = item.Value<string>(CustomDataField);

					if (customData != null)
					{
						var json = customData.ParseJsonIgnoreLineInfo();
						if (json != null)
						{
							// If the parsed JSON is not an object, its children are not JProperty
							// and nothing is copied.
							foreach (var child in json.Children())
							{
								if (child is JProperty jProp)
								{
									object value = null;
									if (jProp.Value.Type == JTokenType.Array)
									{
										value = jProp.Value.Value<JArray>();
									}
									else if (jProp.Value.Type == JTokenType.Object)
									{
										value = jProp.Value.Value<JObject>();
									}
									else
									{
										value = jProp.Value.Value<object>();
									}

									// Add to result JObject: Property -> JValue
									if (value != null)
									{
										item[jProp.Name] = JToken.FromObject(value);
									}
								}
							}
						}
					}
				}
				catch (Exception)
				{
					// Ignore this item - unparseable data/string
				}
			}

			return data;
		}
	}
}
