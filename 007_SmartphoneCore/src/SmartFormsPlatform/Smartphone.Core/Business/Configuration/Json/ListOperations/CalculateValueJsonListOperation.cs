using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
	/// <summary>
	/// Returns a new array of deep copies of the object items, with each calculation's result
	/// written into the copy. Non-object items are dropped, and the input items are never modified.
	/// </summary>
	public class CalculateValueJsonListOperation : JsonListOperation
	{
		/// <summary>
		/// List which contains all calculations which will be done with every entry
		/// </summary>
		public List<JsonCalculation> Calculations { get; set; }

		/// <summary>
		/// If set, only items matching this condition will have the config applied
		/// </summary>
		public ICondition Condition { get; set; }

		/// <summary>
		/// If this condition matches, the loop item string will automatically be set to the destination item string in case it's not done otherwise in the loop
		/// </summary>
		/// <remarks>
		/// This is done mainly for iOS and Android apps for compatibility with already existing smart function code
		/// </remarks>
		public ICondition SkipItemCondition { get; set; }

		/// <summary>
		/// Performs this operation
		/// </summary>
		/// <param name="data">The data matched from select token</param>
		/// <param name="initial">The container above or at the select token (e.g. selecting children of an array returns this array)</param>
		/// <param name="context">Context for evaluation (e.g. language)</param>
		public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
		{
			JArray newArray = new JArray();

			// Items failing Condition are left out of the result rather than passed through
			// unchanged.
			foreach (JObject child in Condition != null ? data.OfType<JObject>().Where(d => context.Evaluate(Condition, d)) : data.OfType<JObject>())
			{
				JObject newChild = child.DeepClone() as JObject;

				using (context.WithCurrentItem(child))
				{
					// A skipped item is still returned, as an unchanged copy with no calculations
					// applied.
					if (SkipItemCondition != null
					&& context.Evaluate(SkipItemCondition, source: EvaluationContextSource.CurrentToken))
					{
						newArray.Add(newChild);
						continue;
					}

					foreach (JsonCalculation calculation in Calculations)
					{
						// Calculations read the original item and write to the copy, so a later
						// calculation never sees an earlier one's result.
						JToken token = calculation.Calculate(child, context);

						// A null result leaves the copied value of the destination property as it
						// was.
						if (token != null)
						{
							JProperty property = newChild.Property(calculation.DestinationProperty);

							if (property == null)
							{
								newChild.Add(calculation.DestinationProperty, token);
							}
							else
							{
								property.Value = token;
							}
						}
					}
				}

				newArray.Add(newChild);
			}

			return newArray;
		}
	}
}
