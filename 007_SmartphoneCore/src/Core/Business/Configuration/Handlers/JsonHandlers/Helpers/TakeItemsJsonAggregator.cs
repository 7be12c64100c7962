/*
 * Returns the first N tokens as a new JArray. N comes from the context property named PropertyName
 * when that value parses as an int, and from Count otherwise. Null input gives null.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers
{
    public class TakeItemsJsonAggregator : JsonAggregator
    {
        public int Count { get; set; }

        public string PropertyName { get; set; }

        public override object Aggregate(IEnumerable<JToken> tokens, EvaluationContext context)
        {
            if (tokens == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(PropertyName))
            {
                // get amount to take from property
                var countObj = context.GetProperty(PropertyName);
                int count;
                // Example: a property value of "3" takes three items. A missing property or a
                // value such as "abc" falls back to Count, and a negative count gives an empty
                // array.
                if (countObj != null && int.TryParse(countObj.ToString(), out count))
                {
                    return new JArray(tokens.Take(count));
                }
            }
            
            return new JArray(tokens.Take(Count));
        }
    }
}
