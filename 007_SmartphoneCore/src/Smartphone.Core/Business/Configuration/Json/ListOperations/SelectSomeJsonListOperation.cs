/*
 * Filters a list by Condition. When Path is set, each item is first replaced by the children of
 * the token at that path.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class SelectSomeJsonListOperation : JsonListOperation
    {
        public string Path { get; set; }

        public ICondition Condition { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            var items = data.ToList();

            if (!string.IsNullOrEmpty(Path))
            {
                // For example, Path lines on two orders with 2 and 3 lines gives 5 tokens to
                // filter; an item without the path adds none.
                items = items.SelectMany(t => (IEnumerable<JToken>)t.SelectToken(Path) ?? Enumerable.Empty<JToken>()).ToList();
            }

            // The filter is lazy, so Condition runs during enumeration, once per item each time
            // the result is enumerated.
            return items.Where(c => ConditionEvaluates(c, context));
        }

        public bool ConditionEvaluates(JToken token, EvaluationContext context)
        {
            return context.Evaluate(Condition, token);
        }
    }
}
