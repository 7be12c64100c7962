/*
 * Counts items in a nested list by walking ListNames. The first name is an array on the record,
 * which InitialCondition can filter. Each later name is selected from every current item and
 * flattened.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.Calculations
{
    public class CountSubListJsonCalculation : JsonCalculation
    {
        public List<string> ListNames { get; set; }

        public ICondition InitialCondition { get; set; }

        public override JToken Calculate(JToken record, EvaluationContext context)
        {
            // ListNames needs at least one entry for First; a missing first array counts as zero.
            JArray initialArray = record.Value<JArray>(ListNames.First()) ?? new JArray();

            if (InitialCondition != null)
            {
                initialArray = new JArray(initialArray.Where(c => context.Evaluate(InitialCondition, c)));
            }

            var results = new List<JToken>(initialArray) as IEnumerable<JToken>;

            foreach (var ln in ListNames.Skip(1))
            {
                // For example, names orders and lines over two orders holding 2 and 3 lines give
                // 5. Items lacking the name add nothing.
                results = results.SelectMany(t => t.SelectToken(ln) ?? new JArray());
            }

            return results.Count();
        }
    }
}
