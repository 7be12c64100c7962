/*
 * Checks that every object in a JSON array has the same values for each property named in
 * MatchProperties, using the first object as the reference. An empty array or any non-array value
 * fails. An array with one item passes without reading any property. Values are compared by their
 * string form, so a number 1 and a string "1" are equal, and a property missing from both items
 * also matches.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    /// <summary>
    /// Evaluates whether all items in a collection share the same values for the given properties.
    /// </summary>
    public class CollectionMatchesCondition : ConditionBase
    {
        /// <summary>
        /// The list of properties that should be matched to success.
        /// </summary>
        public List<string> MatchProperties { get; set; }

        /// <inheritdoc />
        public override bool Evaluate(EvaluationContext context, object value)
        {
            // Only JArray values are examined; a JObject or any other value returns false.
            if (value is JArray array)
            {
                if (array.Count == 0)
                {
                    return false;
                }

                // A single item cannot differ from itself, so MatchProperties is not read here.
                if (array.Count == 1)
                {
                    return true;
                }

                // Elements that are not JSON objects are dropped before the comparison.
                var container = array.OfType<JObject>().ToList();

                List<object> matchValues = new List<object>();
                foreach (var matchProperty in MatchProperties)
                {
                    // Reference values are taken from the first object, in the same order as
                    // MatchProperties, so index i in matchValues lines up with MatchProperties[i].
                    matchValues.Add(container.First().Value<object>(matchProperty));
                }

                foreach (var item in container.Skip(1))
                {
                    for (int i = 0; i < matchValues.Count; i++)
                    {
                        // A property absent from an object reads as null, and null?.ToString() is
                        // null, so two missing values compare equal.
                        if (item.Value<object>(MatchProperties[i])?.ToString() != matchValues[i]?.ToString())
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            return false;
        }
    }
}
