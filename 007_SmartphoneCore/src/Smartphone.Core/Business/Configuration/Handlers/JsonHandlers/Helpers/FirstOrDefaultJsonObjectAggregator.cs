/*
 * Returns the first token, or the first one that passes Condition when a condition is set, but
 * only when that token is a JSON object. Null input, no match, or a match that is an array or a
 * scalar all give null.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers
{
    public class FirstOrDefaultJsonObjectAggregator : JsonAggregator
    {
        public ICondition Condition { get; set; }

        public override object Aggregate(IEnumerable<JToken> tokens, EvaluationContext context)
        {
            if (tokens == null)
            {
                return null;
            }
            JToken result = Condition != null ? tokens.FirstOrDefault(t => context.Evaluate(Condition, t)) : tokens.FirstOrDefault();
            return result as JObject;
        }
    }
}
