/*
 * Walks ListNames as a nested path, starting from the array under the first name and flattening
 * each later name, then sums the integer QuantityField of the items reached.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.Calculations
{
    public class CountSubListPropertyJsonCalculation : JsonCalculation
    {
        public List<string> ListNames { get; set; }

        public string QuantityField { get; set; }

        public override JToken Calculate(JToken record, EvaluationContext context)
        {
            var results = new List<JToken>(record.Value<JArray>(ListNames.First()) ?? new JArray()) as IEnumerable<JToken>;

            foreach (var ln in ListNames.Skip(1))
            {
                results = results.SelectMany(t => t.SelectToken(ln) ?? new JArray());
            }

            // For example, reached items with quantities 2 and 3 sum to 5.
            return results.Sum(s => s.Value<int>(QuantityField));
        }
    }
}
