using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
	public class FilterJsonListOperation : JsonListOperation
	{
		/// <summary>
		/// If set, only items matching this condition will have the config applied
		/// </summary>
		public ICondition Condition { get; set; }

		/// <summary>
		/// Determines, if the whole analyzed JToken should be set as ComparisonResult in the evaluation context before the evaluation is done
		/// </summary>
		public bool ConditionUsesTokenAsComparison { get; set; }

		/// <summary>
		/// Performs this operation
		/// </summary>
		/// <param name="data">The data matched from select token</param>
		/// <param name="initial">The container above or at the select token (e.g. selecting children of an array returns this array)</param>
		/// <param name="context">Context for evaluation (e.g. language)</param>
		public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
		{
			// Filtering is lazy, so conditions run only when the result is enumerated, against the
			// context state at that time.
			return data.Where(d =>
			{
				if (ConditionUsesTokenAsComparison)
				{
					// The using block scopes the comparison item to this single evaluation.
					using (context.WithComparisonItem(d))
					{
						return context.Evaluate(Condition, d);
					}
				}

				return context.Evaluate(Condition, d);
			});
		}
	}
}
