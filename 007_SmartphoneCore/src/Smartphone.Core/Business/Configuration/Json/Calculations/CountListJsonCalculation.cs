/*
 * Counts the direct elements of the array stored under ListName on the record. The result is null
 * when that property is missing or null.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json.Calculations
{
    public class CountListJsonCalculation : JsonCalculation
    {
        public string ListName { get; set; }

        public override JToken Calculate(JToken record, EvaluationContext context)
        {
            var items = record.Value<JArray>(ListName);
            if (items != null)
            {
                // Nested arrays are not flattened, so [1,[2,3]] counts as 2.
                return items.Count;
            }

            return null;
        }
    }
}
