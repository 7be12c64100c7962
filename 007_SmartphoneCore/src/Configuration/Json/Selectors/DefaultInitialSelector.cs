/*
 * Returns the children of the token at Path as a list.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json.Selectors
{
    public class DefaultInitialSelector : JsonInitialSelector
    {
        public string Path { get; set; }

        public override IEnumerable<JToken> Select(
            JContainer initial,
            EvaluationContext context)
        {
            // A path that matches nothing yields an empty list instead of null; the context is not
            // used.
            return ((JToken)initial)
                .SelectToken(Path)
                ?.ToList() ?? new List<JToken>();
        }
    }
}
