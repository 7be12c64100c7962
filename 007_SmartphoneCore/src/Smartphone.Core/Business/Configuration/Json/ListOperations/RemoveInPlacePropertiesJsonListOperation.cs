/*
 * Removes the named properties directly from each object item and returns the same sequence.
 * Callers holding those tokens see the change, and items that are not objects pass through
 * untouched.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class RemoveInPlacePropertiesJsonListOperation : JsonListOperation
    {
        public List<string> RemoveProperties { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            foreach (var d in data)
            {
                if (d is JObject item)
                {
                    foreach (var p in RemoveProperties)
                    {
                        // Removing a name that is not present does nothing.
                        item.Remove(p);
                    }
                }
            }

            return data;
        }
    }
}
