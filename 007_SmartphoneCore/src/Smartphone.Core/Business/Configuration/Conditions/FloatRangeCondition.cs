/*
 * Tests whether the passed value, read as a number, lies inside the inclusive range from LowValue
 * to HighValue, or outside it when Outside is set. When PropertyBagComparisonValue is set and the
 * context's comparison value parses as a double, that number replaces the high bound if
 * UseHighValueFromPropertyBag is set and the low bound otherwise. Any exception during conversion
 * gives false.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class FloatRangeCondition : ValueConditionBase
	{
		public double LowValue { get; set; }
		public double HighValue { get; set; }

		public bool Outside { get; set; }

		public bool UseHighValueFromPropertyBag { get; set; }

		public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
		{
			try
			{
				double low = LowValue;
				double high = HighValue;
				if (!string.IsNullOrEmpty(PropertyBagComparisonValue))
				{
					double comp = 0;
					if (UseHighValueFromPropertyBag)
					{
						if (Double.TryParse(GetComparisonValue(context), out comp))
							high = comp;
					}
					else
					{
						if (Double.TryParse(GetComparisonValue(context), out comp))
							low = comp;
					}
				}

				if (value is string)
				{
					string valAsString = (string)value;
					// Empty strings, and strings whose first character is a letter, are rejected
					// before conversion.
					if (string.IsNullOrEmpty(valAsString) || char.IsLetter(valAsString, 0))
						return false;
				}

				// JSON values are unwrapped to plain objects, and for a JSON array only the first
				// element is used.
				if (value is JValue)
				{
					value = ((JValue)value).ToObject<object>();
				}
				else if (value is JArray)
				{
					value = ((JArray)value).First.ToObject<object>();
				}

				double val = Convert.ToDouble(value);
			
				// Both bounds are inclusive: with bounds 1 and 5, the values 1 and 5 are in range
				// and 5.1 is not.
				bool isInRange = val.CompareTo(low) >= 0 && val.CompareTo(high) <= 0;
			
				if (Outside)
					return !isInRange;	
				else
					return isInRange;
			}
			catch (System.Exception)
			{
				return false;
			}
		}
		
		public override string ToString()
		{
			return string.Format("FloatRangeCondition checking {0} {1} and {2}", Outside ? "outside" : "inside", LowValue, HighValue);
		}
	}
}
