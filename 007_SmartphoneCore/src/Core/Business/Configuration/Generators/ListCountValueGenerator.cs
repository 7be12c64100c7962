/*
 * Counts the items of a JSON array read from the context, either all of them or only those whose
 * object meets Condition; a value that is not an array counts as 0.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Generators
{
    public class ListCountValueGenerator : ValueGenerator
    {
        public string PropertyName { get; set; }

        public EvaluationContextSource? Source { get; set; }

        public ICondition Condition { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            if (context.GetProperty(PropertyName, Source) is JArray list)
            {
                if (Condition == null)
                {
                    return list.Count;
                }
                else
                {
                    // Each item is read as a JObject, and Condition is evaluated against it.
                    return list.Values<JObject>().Count(t => context.Evaluate(Condition, t));
                }
            }

            return 0;
        }

        public override IEnumerable<string> GetDependencyProperties()
        {
            yield return PropertyName;
        }
    }
}
