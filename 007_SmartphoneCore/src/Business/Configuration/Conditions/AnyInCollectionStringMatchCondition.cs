using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    /// <summary>
    /// Contains a series of conditions that are evaluated against a collection including value match, comparison, null and length.
    /// </summary>
    public class AnyInCollectionStringMatchCondition : ConditionBase
    {
        /// <summary>
        /// The prebuilt list of key/value combinations to match against at least one of the collection members (if any)
        /// </summary>
        public List<Tuple<string, string>> Conditions { get; set; }
        
        /// <summary>
        /// Exposes the name of any property that contains the actual collection that the 
        /// condition should evaluate
        /// </summary>
        public string PathOfInnerCollection { get; set; }

        /// <inheritdoc />
        public override bool Evaluate(EvaluationContext context, object value)
        {
            // Only arrays are considered. Any other value, including null, is false. No separate
            // empty check is needed, because Any over nothing is already false.
            if (value is JArray array)
            {
                var container = array.OfType<JObject>().ToList();

                // When a path is set, the tokens it matches under every element replace the
                // elements themselves.
                if (!string.IsNullOrEmpty(PathOfInnerCollection))
                {
                    var innerCollection =
                        array.SelectMany(c => c.SelectTokens(PathOfInnerCollection));
                    if (innerCollection != null)
                    {
                        container = innerCollection.OfType<JObject>().ToList();
                    }
                }

                // With no pairs to match, the result is true when at least one object element
                // exists.
                if (Conditions == null || !Conditions.Any())
                {
                    return container.Count > 0;
                }

                // True at the first object that matches every pair, ignoring case under the
                // current culture. A missing key reads as null.
                return container.Any(t =>
                {
                    foreach (var condition in Conditions)
                    {
                        if (!string.Equals(t.Value<string>(condition.Item1), condition.Item2, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return false;
                        }
                    }

                    return true;
                });
            }

            return false;
        }
    }

}
