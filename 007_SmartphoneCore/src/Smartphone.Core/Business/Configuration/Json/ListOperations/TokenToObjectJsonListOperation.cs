/*
 * Wraps each item in a new single-property object under PropertyName, producing exactly one object
 * per input item.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class TokenToObjectJsonListOperation : JsonListOperation
    {
        public string PropertyName { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            var result = new JArray();

            foreach (var d in data)
            {
                var item = new JObject();
                // For example, items 5 and "a" with PropertyName v give [{"v":5},{"v":"a"}].
                item.Add(PropertyName, d);
                result.Add(item);
            }

            return result;
        }
    }
}
