/*
 * Returns deep copies of the items with the property named Path added or overwritten with the
 * configured Value, leaving the source items unchanged.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class HardcodePropertyJsonListOperation : JsonListOperation
    {
        public string Path { get; set; }

        public Object Value { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            var result = new JArray();
            foreach (var d in data)
            {
                var item = d.DeepClone() as JObject;
                // FromObject runs once per item, so each copy holds its own token; for example, a
                // Value of 5 becomes the number 5.
                item[Path] = JToken.FromObject(Value);
                result.Add(item);
            }
            return result;
        }
    }
}
