/*
 * Collects every token that the JSONPath in SelectionPath matches within the record into a new
 * array; no match gives an empty array.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json.Calculations
{
    public class AggregateSubListCalculation : JsonCalculation
    {
        public string SelectionPath { get; set; }

        public override JToken Calculate(JToken record, EvaluationContext context)
        {
            return new JArray(record.SelectTokens(SelectionPath));
        }
    }
}
