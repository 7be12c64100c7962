/*
 * Compares the value with the comparison value as 32-bit integers, strictly less than when
 * IsLessThan is set, otherwise strictly greater; equal values fail either way.
 */
namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class NumericCompareCondition : ValueConditionBase
    {
        public bool IsLessThan { get; set; }

        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
			string comparisonVal = GetComparisonValue(context);

            int leftVal = 0;
            
            // Null or empty input on either side counts as zero.
            if (value == null || string.IsNullOrEmpty(value.ToString()))            
                value = "0";
            
            // Numbers beyond the 32-bit range, such as 3000000000, fail to parse and give false;
            // LongNumericCompareCondition accepts them.
            if (!int.TryParse(value.ToString(), out leftVal))
                return false;

            int rightVal = 0;

            if (comparisonVal == null || string.IsNullOrEmpty(comparisonVal.ToString()))           
                comparisonVal = "0";
            
            if (!int.TryParse(comparisonVal, out rightVal))
                return false;

			return IsLessThan ? leftVal < rightVal : leftVal > rightVal;
        }
    }
}
