/*
 * Sums the PropertyName values of the tokens as floats. It counts only values that are JSON
 * integers or floats and returns 0 when none qualify.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers
{
    public class SumFloatListJsonAggregator : JsonAggregator
    {
        public string PropertyName { get; set; }

        public override object Aggregate(IEnumerable<JToken> tokens, EvaluationContext context)
        {
            // Example: [{"v":1},{"v":2.5},{}] with PropertyName "v" gives 3.5f; the item without
            // "v" is skipped.
            return tokens.Where(t => t[PropertyName] != null && (t[PropertyName].Type == JTokenType.Integer ||
                t[PropertyName].Type == JTokenType.Float)).Sum(s => s.Value<float>(PropertyName));
        }
    }
}
