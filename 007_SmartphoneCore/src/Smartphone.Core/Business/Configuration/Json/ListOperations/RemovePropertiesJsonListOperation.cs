/*
 * Returns deep copies of the items with every name in RemoveProperties removed. Names that are not
 * present are ignored.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class RemovePropertiesJsonListOperation : JsonListOperation
    {
        public List<string> RemoveProperties { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            var result = new JArray();
            foreach (var d in data)
            {
                // Copying first leaves the caller's tokens intact, unlike the in-place variant,
                // which edits them directly.
                var item = d.DeepClone() as JObject;
                foreach (var p in RemoveProperties)
                {
                    item.Remove(p);
                }
                result.Add(item);
            }
            return result;
        }
    }
}
