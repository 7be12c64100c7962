/*
 * Returns deep copies of the items with the property named Path set to null, so the input items
 * stay as they were.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class ClearPropertyJsonListOperation : JsonListOperation
    {
        public string Path { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            var result = new JArray();
            foreach (var d in data)
            {
                var item = d.DeepClone() as JObject;
                // Assigning null through the indexer keeps the property and gives it a JSON null
                // value rather than removing it.
                item[Path] = null;
                result.Add(item);
            }
            return result;
        }
    }
}
