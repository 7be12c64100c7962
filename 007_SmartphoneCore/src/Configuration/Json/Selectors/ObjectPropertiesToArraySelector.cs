/*
 * Turns the properties of the initial object into an array of objects holding Key and Value,
 * optionally limited to named properties.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.Selectors
{
    public class ObjectPropertiesToArraySelector : JsonInitialSelector
    {
        public List<string> PropertyNames { get; set; }

        public override IEnumerable<JToken> Select(JContainer initial, EvaluationContext context)
        {
            var rval = new JArray();
            // Only JProperty children are used, so an array passed as initial yields an empty
            // result.
            foreach (var child in ((JToken)initial).Children())
            {
                if (child is JProperty prop)
                {
                    // A null or empty PropertyNames keeps every property; otherwise names must
                    // match exactly and case-sensitively, so {"a":1,"b":2} with ["a"] gives
                    // [{"Key":"a","Value":1}].
                    if ((PropertyNames == null || !PropertyNames.Any()) ||
                        PropertyNames.Contains(prop.Name))
                    {
                        var node = new JObject();
                        node.Add("Key", prop.Name);
                        node.Add("Value", prop.Value);
                        rval.Add(node);
                    }
                }
            }
            return rval;
        }
    }


}
