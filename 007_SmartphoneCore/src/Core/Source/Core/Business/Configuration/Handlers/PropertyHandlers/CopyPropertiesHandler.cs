/*
 * Copies property bag values to other bag entries as listed in Properties. Item1 names the source,
 * Item2 is an optional JSON path applied when the source is a JObject, and Item3 names the
 * destination. The handler always reports success.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class CopyPropertiesHandler : SharedActionHandler
    {
        public List<Tuple<string, string, string>> Properties { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            if (Properties != null)
            {
                foreach (var property in Properties)
                {
                    // Entries without a source name are skipped entirely.
                    if (property.Item1 == null) continue;

                    var value = context.GetProperty(property.Item1, ContextSource);
                    if (value != null && !string.IsNullOrEmpty(property.Item2))
                    {
                        // Check if we've got a JSON object and sub-property
                        if (value is JObject)
                        {
                            // If the path matches nothing, the destination receives null. A
                            // matched object or array is copied as a token.
                            value = ((JObject) value).SelectToken(property.Item2);
                            if (value is JValue)
                            {
                                // Matched scalars are stored as strings, e.g. 5 becomes "5".
                                value = ((JToken) value).Value<string>();
                            }
                        }
                    }

                    // Without a destination name, the value is read but never written.
                    if (property.Item3 != null)
                    {
                        context.UpdateBag(UpdateSource, property.Item3, value);
                    }
                }
            }

            return Task.FromResult<bool>(true);
        }
    }
}
