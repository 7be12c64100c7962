/*
 * Strips every property not named in Properties directly from each object item and returns the
 * same sequence. The caller's tokens are therefore changed, and items that are not objects pass
 * through unchanged.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class SlimInPlaceJsonListOperation : JsonListOperation
    {
        public List<string> Properties { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            // A duplicate name in Properties makes ToDictionary throw.
            var properties = Properties.ToDictionary(p => p, p => p);

            foreach (var d in data)
            {
                if (d is JObject item)
                {
                    // The children are copied to a list first, because removing properties while
                    // walking the live children would change the collection mid-loop.
                    var children = item.Children().Cast<JProperty>().ToList();

                    foreach (var child in children)
                    {
                        if (!properties.ContainsKey(child.Name))
                        {
                            item.Remove(child.Name);
                        }
                    }
                }
            }

            return data;
        }
    }
}
