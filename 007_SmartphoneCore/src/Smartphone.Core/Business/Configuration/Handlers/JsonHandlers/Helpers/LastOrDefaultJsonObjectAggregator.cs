/*
 * Returns the last token, or the last one that passes Condition when a condition is set, but only
 * when that token is a JSON object. Null input, no match, or a match that is an array or a scalar
 * all give null.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers
{
    public class LastOrDefaultJsonObjectAggregator : JsonAggregator
    {
        public ICondition Condition { get; set; }

        public override object Aggregate(IEnumerable<JToken> tokens, EvaluationContext context)
        {
            if (tokens == null)
            {
                return null;
            }
            JToken result = Condition != null ? tokens.LastOrDefault(t => context.Evaluate(Condition, t)) : tokens.LastOrDefault();
            return result as JObject;
        }
    }
}
