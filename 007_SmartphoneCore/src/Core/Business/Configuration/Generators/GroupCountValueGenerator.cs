/*
 * Counts how many distinct values of one field occur across the items of a JSON array in the
 * context, optionally counting only the items that meet Condition.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Generators
{
    public class GroupCountValueGenerator : ValueGenerator
    {
        public string PropertyName { get; set; }

        public EvaluationContextSource? Source { get; set; }

        public string GroupFieldName { get; set; }

        public ICondition Condition { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            if (string.IsNullOrEmpty(PropertyName))
            {
                // A missing PropertyName always throws, while a missing GroupFieldName throws only
                // once an array has been found.
                throw new InvalidDataException("PropertyName is not set on GroupCountValueGenerator");
            }

            if (context.GetProperty(PropertyName, Source) is JArray list)
            {
                if (string.IsNullOrEmpty(GroupFieldName))
                {
                    throw new InvalidDataException("GroupFieldName is not set on GroupCountValueGenerator");
                }

                if (Condition == null)
                {
                    // For items whose group field values are a, b, a, the result is 2.
                    return list.GroupBy(l => l.Value<string>(GroupFieldName)).Count();
                }
                else
                {
                    return list.Where(i => context.Evaluate(Condition, i)).GroupBy(l => l.Value<string>(GroupFieldName)).Count();
                }
            }

            // Any value that is not a JArray, including null, counts as zero groups.
            return 0;
        }

        public override IEnumerable<string> GetDependencyProperties()
        {
            yield return PropertyName;
        }
    }
}
