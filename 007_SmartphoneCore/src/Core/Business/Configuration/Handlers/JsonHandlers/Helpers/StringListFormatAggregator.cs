/*
 * Reads the Token property of each input item as a string, drops the nulls, and joins what remains
 * with Separator.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers
{
    public class StringListFormatAggregator : JsonAggregator
    {
        public string Token { get; set; }

        public string Separator { get; set; }

        public override object Aggregate(IEnumerable<JToken> tokens, EvaluationContext context)
        {
            // Example: [{"n":"a"},{},{"n":"b"}] with Token "n" and Separator ", " gives "a, b".
            return string.Join(Separator,
                        tokens.Select(s => s.Value<string>(Token)).Where(s => s != null));
        }
    }
}
