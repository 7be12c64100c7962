/*
 * Counts the tokens that the JSONPath in ListPath matches in the record. When Distinct is set,
 * tokens with equal values are counted once.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json.Calculations
{
    public class CountSelectedListJsonCalculation : JsonCalculation
    {
        public string ListPath { get; set; }

        public bool Distinct { get; set; }

        public override JToken Calculate(JToken record, EvaluationContext context)
        {
            var tokens = record.SelectTokens(ListPath);
            if (tokens != null)
            {
                // JTokenEqualityComparer compares by value, so matches 1, 1, 2 count as 2 with
                // Distinct and as 3 without it.
                return Distinct ? tokens.Distinct(new JTokenEqualityComparer()).Count() : tokens.Count();
            }
            return null;
        }
    }
}
