/*
 * Keeps the tokens that pass Condition, or all of them when Condition is null. It drops the first
 * SkipCount of those and returns the rest as a new JArray. Null input gives null.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers
{
    public class SkipItemsJsonAggregator : JsonAggregator
    {
        public ICondition Condition { get; set; }

        public int SkipCount { get; set; }

        public override object Aggregate(IEnumerable<JToken> tokens, EvaluationContext context)
        {
            if (tokens == null)
            {
                return null;
            }

            if (Condition != null)
            {
                tokens = tokens.Where(t => context.Evaluate(Condition, t));
            }

            // Example: five matching tokens with SkipCount 2 give an array of three. A SkipCount
            // of zero or less keeps them all.
            return new JArray(tokens.Skip(SkipCount));
        }
    }
}
