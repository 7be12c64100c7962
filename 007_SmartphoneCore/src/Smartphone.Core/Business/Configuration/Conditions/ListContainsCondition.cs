/*
 * Checks whether the value's text appears in a JSON array of strings given as the comparison
 * value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class ListContainsCondition : ValueConditionBase
    {
        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            string comparisonValue = GetComparisonValue(context);

            if (string.IsNullOrEmpty(comparisonValue))
                return false;

            if (value == null)
                return false;

            try
            {
                // Text that isn't such an array throws and is caught as false. Example: comparison
                // value ["a","b"] with value b gives true; the match is case-sensitive.
                List<string> tempList = JArray.Parse(comparisonValue).ToObject<List<string>>();
                if (tempList != null)
                {
                    return tempList.Contains(value.ToString());
                }
            }
            catch
            {
                return false;
            }

            return false;
        }
    }
}
