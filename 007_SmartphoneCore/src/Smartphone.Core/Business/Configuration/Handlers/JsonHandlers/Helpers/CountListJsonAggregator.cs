/*
 * Enumerates the whole token sequence and returns how many tokens it holds, as a boxed int.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers
{
    public class CountListJsonAggregator : JsonAggregator
    {
        public override object Aggregate(IEnumerable<JToken> tokens, EvaluationContext context)
        {
            return tokens.Count();
        }
    }
}
