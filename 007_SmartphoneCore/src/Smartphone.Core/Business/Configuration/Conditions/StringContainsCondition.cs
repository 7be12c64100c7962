/*
 * Case-insensitive substring test of the value's text against the comparison value.
 */
namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class StringContainsCondition : ValueConditionBase
    {
        public bool AllowBlank { get; set; }

        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {         
            string comparisonValue = GetComparisonValue(context);

            // Null or empty values fail even when the comparison value is also empty.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
                return false;

            // AllowBlank decides the result when there is nothing to search for.
            if (string.IsNullOrEmpty(comparisonValue))
                return AllowBlank;
            
			return value.ToString().ToLower().Contains(comparisonValue.ToLower());
        }
    }
}
