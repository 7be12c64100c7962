/*
 * Folds a chain of arithmetic steps over a starting number. The first property is parsed as a
 * double, then each FloatCalculationItem, in list order, applies its operation with an operand
 * from a property or a constant. The final result is rounded to DecimalPlaces. The explicit source
 * argument is passed to every source lookup.
 */
using System;
using System.Collections.Generic;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class MultipleFloatCalculationPropertyGenerator
	{
		public string FirstProperty { get; set; }		
		public bool UseCurrentItemForFirstProperty { get; set; }		
		public List<FloatCalculationItem> Operations { get; set; }
		public int DecimalPlaces { get; set; }

		public object GetValue(EvaluationContext context, EvaluationContextSource? source)
		{
			if (Operations == null)
			{
				return null;
			}

			var firstSource = context.GetSourceForItem(source, UseCurrentItemForFirstProperty);

			object value1 = context.GetProperty(FirstProperty, firstSource);

			double val1;
			// A missing first value starts the chain at 0, while an unparsable one makes the whole
			// result null.
			if (value1 == null)
			{
				val1 = 0;
			}
			else if(!double.TryParse(value1.ToString(), out val1))
			{
				return null;
			}
			
			foreach (var op in Operations)
			{
				var secondSource = context.GetSourceForItem(source, op.UseCurrentItemForSecondProperty);
				object value2 = op.SecondPropertyConst ?? context.GetProperty(op.SecondProperty, secondSource);

				// A step whose operand is missing or unparsable is skipped, not treated as zero.
				// For example, start 10 with Add 5, Multiply "x", Divide 3 gives 15, then 15, then
				// 5.
				if (!double.TryParse(value2?.ToString(), out double val2))
				{
					continue;
				}

				switch (op.Operation)
				{
					case CalculatedPropertyGenerator.CalculationOperation.Add:
						val1 += val2;
						break;
					case CalculatedPropertyGenerator.CalculationOperation.Subtract:
						val1 -= val2;
						break;
					case CalculatedPropertyGenerator.CalculationOperation.Multiply:
						val1 *= val2;
						break;
					case CalculatedPropertyGenerator.CalculationOperation.Divide:
						val1 /= val2;
						break;
					case CalculatedPropertyGenerator.CalculationOperation.Modulus:
						val1 %= val2;
						break;
				}
			}
			
			// Math.Round throws when DecimalPlaces is outside 0 to 15, and midpoints round to
			// even.
			return Math.Round(val1, DecimalPlaces);
		}
	}

	/// <summary>
	/// This is one step of the chain, and a non-null SecondPropertyConst overrides SecondProperty.
	/// </summary>
	public class FloatCalculationItem
	{		
		public string SecondProperty { get; set; }
		public double? SecondPropertyConst { get; set; }		
		public bool UseCurrentItemForSecondProperty { get; set; }
		public CalculatedPropertyGenerator.CalculationOperation Operation { get; set; }
	}
}
