/*
 * Flattens every token each item matches for the JSONPath in Token. Items with no match add
 * nothing, and wildcard paths can add several tokens per item.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class SelectValuesJsonListOperation : JsonListOperation
    {
        public string Token { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            return data.SelectMany(s => s.SelectTokens(Token));
        }
    }
}
