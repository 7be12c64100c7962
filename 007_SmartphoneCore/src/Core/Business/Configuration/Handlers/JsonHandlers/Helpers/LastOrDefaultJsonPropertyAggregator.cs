/*
 * Picks the last token, or the last one that passes Condition when a condition is set. It returns
 * that token as a string, or the string found at TokenPath inside it. Null input, no match, or
 * nothing found at TokenPath all give null.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers
{
    public class LastOrDefaultJsonPropertyAggregator : JsonAggregator
    {
        public ICondition Condition { get; set; }
        public string TokenPath { get; set; }

        public override object Aggregate(IEnumerable<JToken> tokens, EvaluationContext context)
        {
            if (tokens == null)
            {
                return null;
            }
            tokens = tokens.ToList();
            var result = Condition != null
                ? tokens.LastOrDefault(t => context.Evaluate(Condition, t))
                : tokens.LastOrDefault();

            if (result == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(TokenPath))
            {
                var selectedToken = result.SelectToken(TokenPath);
                if (selectedToken != null)
                {
                    // Example: tokens [{"n":"a"},{"n":"b"}], no Condition and TokenPath "n" return
                    // "b".
                    return selectedToken.Value<string>();
                }

                return null;
            }

            // Without TokenPath the matched token itself is converted to a string, so this path
            // suits scalar tokens.
            return result.Value<string>();
        }
    }
}
