/*
 * Reads a JSON array from the context and returns a new array holding only the items that meet
 * Condition; any value that is not an array yields the integer 0.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Generators
{
    public class FilteredListValueGenerator : ValueGenerator
    {
        public string PropertyName { get; set; }

        public EvaluationContextSource? Source { get; set; }

        public ICondition Condition { get; set; }

        public bool ConditionUsesTokenAsComparison { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            var prop = context.GetProperty(PropertyName, Source);
            if (prop is JArray propArr)
            {
                // The JArray constructor enumerates the filter at once, so every evaluation, and
                // any comparison-item scope, finishes before GetValue returns.
                return new JArray(propArr.Where(t =>
                {
                    if (ConditionUsesTokenAsComparison)
                    {
                        // Makes the item the comparison item for this one evaluation only;
                        // disposing the scope ends it.
                        using (context.WithComparisonItem(t))
                        {
                            return context.Evaluate(Condition, t);
                        }
                    }

                    return context.Evaluate(Condition, t);
                }));
            }

            return 0;
        }

        public override IEnumerable<string> GetDependencyProperties()
        {
            yield return PropertyName;
        }
    }
}
