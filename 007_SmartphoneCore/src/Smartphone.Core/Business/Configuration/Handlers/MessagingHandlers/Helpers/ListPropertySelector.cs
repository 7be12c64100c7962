/*
 * Projects each element of a source array property into a JSON object built from nested Selectors,
 * skipping elements whose Condition fails, so lists can nest inside list selections. Unlike
 * ListPropertyGenerator, it reads the source through the context's default lookup. It also wraps
 * values in objects even when there is a single unnamed selector.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class ListPropertySelector : IPropertySelector
	{
		#region IPropertySelector implementation
		public string MessagePropertyName { get; set; }
		public string PropertyName { get; set; }
		public string SourceProperty { get; set; }
		public ICondition Condition { get; set; }
		public List<IPropertySelector> Selectors { get; set; }

		public JToken GetProperty(EvaluationContext context)
		{
		    var list = context.GetProperty(SourceProperty) as JArray;

			// A missing or non-array source gives an empty array, never null.
			if (list == null)
			{
				return new JArray();
			}

			var props = new List<JObject>();

			foreach (var token in list)
			{
				using (context.WithCurrentItem(token))
				{
					// First evaluate the condition
					if (Condition != null && !context.Evaluate(Condition, null, EvaluationContextSource.CurrentToken))
					{
						continue;
					}

					var obj = new JObject();

					foreach (var selector in Selectors)
					{												
						var prop = selector.GetProperty(context);						
						// Two selectors sharing a MessagePropertyName make JObject.Add throw.
						obj.Add(selector.MessagePropertyName, prop);
					}

					props.Add(obj);
				}
			}

			return new JArray(props);
        }
        #endregion
    }
}
