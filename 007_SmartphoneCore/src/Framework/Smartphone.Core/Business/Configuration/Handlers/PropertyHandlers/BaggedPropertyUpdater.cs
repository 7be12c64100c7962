/*
 * Copies a bag property into a key of a given JSON object, as a list property updater. When the
 * bag value is a JObject and Path is set, only the token that Path selects is copied.
 */
using System;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
	public class BaggedPropertyUpdater : IListPropertyUpdater
	{
		public string DestinationPropertyName { get; set; }

		public string BaggedPropertyName { get; set; }

		public string Path { get; set; }

		public void UpdateProperty(JObject jo, EvaluationContext context, EvaluationContextSource? source)
		{
			var prop = context.GetProperty(BaggedPropertyName, source);
            // A missing property or an unmatched path leaves jo untouched instead of writing null.
            if (prop == null)
            {
                return;
            }

            if(prop is JObject && !String.IsNullOrEmpty(Path))
            {
                prop = ((JObject) prop).SelectToken(Path);
                if (prop == null)
                {
                    return;
                }
            }

			jo[DestinationPropertyName] = JToken.FromObject(prop);
		}
	}
}
