/*
 * Copies bag properties into keys of a JSON object that is itself a bag property, editing that
 * object in place rather than writing it back through UpdateBag; if the destination is absent or
 * not a JObject, nothing changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
	/// <summary>
	/// This Handler updates Destination properity by appending from AppendProperties
	/// </summary>
	public class AppendPropertieHandler : SharedActionHandler
	{
		public string DestinationPropertyName { get; set; }

		public List<Tuple<string, string>> AppendProperties { get; set; }

		public AppendPropertieHandler()
		{
			AppendProperties = new List<Tuple<string, string>>();
		}

		protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
		{
			if(context.GetProperty(DestinationPropertyName, ContextSource) is JObject destinationJson)
			{
				foreach(var append in AppendProperties)
				{
					var prop = context.GetProperty(append.Item1, ContextSource);

					// A missing source property sets the key to null instead of keeping its old
					// value; other values are converted with JToken.FromObject.
					destinationJson[append.Item2] = prop != null ? JToken.FromObject(prop) : null;
				}
			}
			return Task.FromResult(true);
		}
	}
}
