/*
 * Computes a number from two operands, each read from the property bag or the current item. Both
 * are parsed as doubles, one arithmetic operation is applied, and the result is rounded. The
 * second operand can instead be a constant. A missing operand yields null unless ResetNullsToZero
 * substitutes zero.
 */
using System;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class FloatCalculatedPropertyGenerator : PropertyGenerator
	{
		public string FirstProperty { get; set; }
		public string SecondProperty { get; set; }
		public double? SecondPropertyConst { get; set; }
		public bool UseCurrentItemForFirstProperty { get; set; }
		public bool UseCurrentItemForSecondProperty { get; set; }
		public CalculationOperation Operation { get; set; }
		public bool ResetNullsToZero { get; set; }
		public int DecimalPlaces { get; set; }

		public enum CalculationOperation
		{
			Add,
			Subtract,
			Multiply,
			Divide,
			Modulus
		}

		public override object GetValue(EvaluationContext context)
		{
			var firstSource = context.GetSourceForItem(null, UseCurrentItemForFirstProperty);
			var secondSource = context.GetSourceForItem(null, UseCurrentItemForSecondProperty);

			object value1 = context.GetProperty(FirstProperty, firstSource);
			// A non-null SecondPropertyConst wins, and SecondProperty is then never looked up.
			object value2 = SecondPropertyConst ?? context.GetProperty(SecondProperty, secondSource);

			if (value1 == null && ResetNullsToZero)
			{
				value1 = "0";
			}

			if (value2 == null && ResetNullsToZero)
			{
				value2 = "0";
			}

			// Both operands go through ToString and then double.TryParse in the current culture.
			// An unparsable value such as "abc" makes the whole result null, even when
			// ResetNullsToZero is set.
			if (value1 != null && value2 != null &&
				double.TryParse(value1.ToString(), out double val1) &&
				double.TryParse(value2.ToString(), out double val2))
			{
				double result = 0.0;

				switch (Operation)
				{
					case CalculationOperation.Add:
						result = val1 + val2;
						break;
					case CalculationOperation.Subtract:
						result = val1 - val2;
						break;
					case CalculationOperation.Multiply:
						result = val1 * val2;
						break;
					case CalculationOperation.Divide:
						// Double division by zero does not throw: 5 / 0 gives infinity and 0 / 0
						// gives NaN, and Math.Round passes both through.
						result = val1 / val2;
						break;
					case CalculationOperation.Modulus:
						result = val1 % val2;
						break;
				}

				// For example, 10 / 3 with DecimalPlaces 2 gives 3.33. Midpoints round to even, so
				// 2.5 with 0 places gives 2. DecimalPlaces outside 0 to 15 throws.
				return Math.Round(result, DecimalPlaces);
			}

			return null;
		}
	}
}
