/*
 * Holds two selectors: one returns every token that the JSONPath in Path matches, and the other
 * wraps each child of the initial container in its own object under PropertyName.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json.Selectors
{
    public class InitialListSelector : JsonInitialSelector
    {
        public string Path { get; set; }

        public override IEnumerable<JToken> Select(JContainer initial, EvaluationContext context)
        {
            return ((JToken) initial).SelectTokens(Path);
        }
    }

    public class PropertyToObjectSelector : JsonInitialSelector
    {
        public string PropertyName { get; set; }

        public override IEnumerable<JToken> Select(JContainer initial, EvaluationContext context)
        {
            var list = new JArray();
            // Each child is converted through JToken.FromObject and stored under PropertyName, so
            // [1,"x"] with PropertyName "n" gives [{"n":1},{"n":"x"}].
            foreach (var child in (IEnumerable<JToken>) initial)
            {
                var node = new JObject();
                var val = child.Value<object>();
                if (val != null)
                {
                    node.Add(PropertyName, JToken.FromObject(val));
                    list.Add(node);
                }
            }
            return list;
        }
    }
}
