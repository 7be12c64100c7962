/*
 * Flattens grouped JSON. For each input item it takes the first token that GroupFieldPath matches,
 * copies the item's ParentTokens fields onto that token, and collects the results in a JArray.
 * Items whose path matches nothing are left out.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers
{
    public class FirstInGroupJsonAggregator : JsonAggregator
    {
        public string GroupFieldPath { get; set; }
        public List<string> ParentTokens { get; set; }

        public override object Aggregate(IEnumerable<JToken> tokens, EvaluationContext context)
        {
            JArray result = new JArray();
            foreach (var item in tokens)
            {
                var field = item.SelectTokens(GroupFieldPath).ToList();
                if (field != null && field.Any())
                {
                    // Example: item {"id":1,"g":[{"a":1},{"a":2}]} with GroupFieldPath "g[*]" and
                    // ParentTokens ["id"] gives {"a":1,"id":1}. The copy writes into the matched
                    // token itself, so the input item is changed as well.
                    var parent = field.First();
                    if (ParentTokens != null && ParentTokens.Any())
                    {
                        foreach (var token in ParentTokens)
                        {
                            var value = item.Value<object>(token);
                            if (value != null)
                            {
                                parent[token] = JToken.FromObject(value);
                            }
                        }
                    }

                    result.Add(parent);
                }
            }

            return result;
        }
    }
}
