/*
 * Returns copies of the object items with OldPropertyName moved to NewPropertyName; items that are
 * not objects are left out of the result.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class RenamePropertyJsonListOperation : JsonListOperation
    {
        public string OldPropertyName { get; set; }

        public string NewPropertyName { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            var result = new JArray();
            foreach (var d in data)
            {
                var item = d.DeepClone() as JObject;
                if (item != null)
                {
                    // The value is read before removal; a missing old property yields null, so the
                    // new property gets a JSON null. The renamed property moves to the end of the
                    // object, and NewPropertyName must not already exist there.
                    var oldValue = item[OldPropertyName];
                    item.Remove(OldPropertyName);
                    item.Add(NewPropertyName, oldValue);
                    result.Add(item);
                }
            }
            return result;
        }
    }
}
