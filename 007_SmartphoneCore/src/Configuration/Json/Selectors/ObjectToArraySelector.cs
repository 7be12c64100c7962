/*
 * Wraps the whole initial container as the single element of a new array and ignores the context.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json.Selectors
{
    public class ObjectToArraySelector : JsonInitialSelector
    {
        public override IEnumerable<JToken> Select(JContainer initial, EvaluationContext context)
        {
            return new JArray { initial };
        }
    }
}
