/*
 * Compares the value with the comparison value as 64-bit integers, strictly less than when
 * IsLessThan is set, otherwise strictly greater.
 */
namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class LongNumericCompareCondition : ValueConditionBase
    {
        public bool IsLessThan { get; set; }

        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
			string comparisonVal = GetComparisonValue(context);

            long leftVal = 0;
            
            // Null or empty input on either side counts as zero, so a missing value against
            // comparison 5 with IsLessThan gives true.
            if (value == null || string.IsNullOrEmpty(value.ToString()))            
                value = "0";
            
            // Text that isn't a whole number, such as 1.5, fails the whole condition.
            if (!long.TryParse(value.ToString(), out leftVal))
                return false;

            long rightVal = 0;

            if (comparisonVal == null || string.IsNullOrEmpty(comparisonVal.ToString()))           
                comparisonVal = "0";
            
            if (!long.TryParse(comparisonVal, out rightVal))
                return false;

			// Equal values give false in both modes.
			return IsLessThan ? leftVal < rightVal : leftVal > rightVal;
        }
    }
}
