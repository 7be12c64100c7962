/*
 * Searches upward from the record for the nearest ancestor object whose SourceProperty gives a
 * non-null TJsonResult. When that result is a JArray, ArrayCondition filters it and
 * ArrayAggregator can then reduce it. The climb stops at the first non-null result or at the root,
 * so a closer object always wins over a farther one.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.Calculations
{
    public class LookupParentValueJsonCalculation<TJsonResult> : JsonCalculation where TJsonResult : class
    {
        public string SourceProperty { get; set; }

        public ICondition ArrayCondition { get; set; }

        public JsonAggregator ArrayAggregator { get; set; }

        public override JToken Calculate(JToken record, EvaluationContext context)
        {
            JToken token = record;
            if (token != null)
            {
                JContainer parent = token.Parent;
                TJsonResult result = default(TJsonResult);

                while (result == null && parent != null)
                {
                    // Only object ancestors hold named properties, so the array and property
                    // wrappers between objects are passed over.
                    if (!(parent is JArray) && !(parent is JProperty))
                    {
                        result = parent.Value<TJsonResult>(SourceProperty);
                        if (typeof(TJsonResult) == typeof(JArray) && ArrayCondition != null)
                        {
                            if (result == null)
                            {
                                // With an array filter configured, a missing property on the
                                // nearest object ends the search with null instead of climbing
                                // further.
                                return null;
                            }

                            if (result is JArray r)
                            {
                                result = new JArray(r.Where(a => context.Evaluate(ArrayCondition, a))) as TJsonResult;
                            }
                        }
                        if (result is JArray && ArrayAggregator != null)
                        {
                            result = ArrayAggregator.Aggregate(result as JArray, context) as TJsonResult;
                        }
                    }

                    if (result == null)
                    {
                        parent = parent.Parent;
                    }
                }

                // A result that is not already a token, such as a string, is wrapped in a JValue.
                return result as JToken ?? new JValue(result);
            }

            return null;
        }
    }
}
