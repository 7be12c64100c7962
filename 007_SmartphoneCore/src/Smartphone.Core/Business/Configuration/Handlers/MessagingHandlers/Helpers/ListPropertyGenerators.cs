/*
 * Derives values from a JSON array held in the evaluation context. The search generator returns
 * the first element that matches a condition, optionally narrowed by a path. The total generator
 * sums one field over every element. The search can make the current token the comparison item
 * while it runs, so conditions can compare each element against that token.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class ListSearchPropertyGenerator : PropertyGenerator
	{
		public string                   ListProperty                   { get; set; }
		public EvaluationContextSource? Source                         { get; set; }
		public ICondition               Condition                      { get; set; }
		public string                   Path                           { get; set; }
		public bool                     ConditionUsesTokenAsComparison { get; set; }

		public override object GetValue(
			EvaluationContext context)
		{
			// Holds the comparison scope so that the finally block ends it on every exit: an early
			// null, a found value, or an exception.
			IDisposable itemScop = null;

			try
			{
				if (ConditionUsesTokenAsComparison)
				{
					if (context.GetItem(EvaluationContextSource.CurrentToken) is JToken token)
					{
						itemScop = context.WithComparisonItem(token);
					}
				}

				var list = context.GetProperty(ListProperty, Source ?? EvaluationContextSource.CurrentState, false) as JArray;

				if (list == null)
				{
					return null;
				}

				// The search stops at the first element that satisfies Condition; a null item
				// means the list was empty or nothing matched.
				var item = list.FirstOrDefault(a => context.Evaluate(Condition, a));

				if (item == null)
				{
					return null;
				}

				// Even after a match, SelectToken yields null when the element has nothing at
				// Path.
				return Path == null ? item : item.SelectToken(Path);
			}
			finally
			{
				itemScop?.Dispose();
			}
		}
	}

	public class ListTotalPropertyGenerator : PropertyGenerator
	{
		public string ListProperty  { get; set; }
		public string ValueProperty { get; set; }
		public bool   UseCurrentItem { get; set; }
		public bool   UseDoubles { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			var source = context.GetSourceForItem(null, UseCurrentItem);
			if (context.GetProperty(ListProperty, source, false) is JArray list)
			{
				if (UseDoubles)
				{
					double total = 0;

					foreach (var jToken in list)
					{
						var  value = jToken.Value<object>(ValueProperty);
						// Each value is parsed from its text, so a missing field or unparsable
						// text is skipped. For example, "2.5" is skipped in integer mode but adds
						// 2.5 when UseDoubles is set.
						if (value != null && double.TryParse(value.ToString(), out var d))
						{
							total += d;
						}
					}

					return total;
				}
				else
				{
					int total = 0;

					foreach (var jToken in list)
					{
						var  value = jToken.Value<object>(ValueProperty);
						if (value != null && int.TryParse(value.ToString(), out var d))
						{
							total += d;
						}
					}

					return total;
				}
			}

			return 0;
		}
	}
}
