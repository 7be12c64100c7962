/*
 * Flattens what Path reaches from each item into one sequence.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class SelectJsonListOperation : JsonListOperation
    {
        public string Path { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            // A bracketed path can match many tokens, so the matches themselves are returned.
            // Otherwise the single match's children are spread, so an array gives its elements and
            // a plain value gives nothing.
            if (Path.Contains("["))
            {
                return data.SelectMany(t => t.SelectTokens(Path));
            }

            return data.SelectMany(t => t.SelectToken(Path) ?? Enumerable.Empty<JToken>());
        }
    }
}
