/*
 * Builds a JSON array by walking the elements of a source array property and projecting each
 * element through Selectors. An optional BuildListCondition, checked against the property bag, can
 * suppress the whole list. An optional Condition filters the elements one at a time. Each element
 * is made the context's current item while its condition and selectors run, so selectors read from
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class ListPropertyGenerator : IListPropertyGenerator
	{
		public string MessagePropertyName { get; set; }
		public string SourceProperty { get; set; }
		public ICondition Condition { get; set; }
		public EvaluationContextSource? Source { get; set; }

		public List<IPropertySelector> Selectors { get; set; }

		public bool RetrievePropertiesFromCurrentItem { get; set; }
		
		public ICondition BuildListCondition { get; set; }

		// IListPropertyGenerator
		public JToken GetValue(EvaluationContext context)
		{
			// A failing build condition returns null, which differs from the empty array returned
			// when the source is not an array.
			if (BuildListCondition != null && !context.Evaluate(BuildListCondition, null, EvaluationContextSource.PropertyBag))
			{
				return null;
			}

		    var source = context.GetSourceForItem(this.Source, RetrievePropertiesFromCurrentItem);
			var list = context.GetProperty(SourceProperty, source) as JArray;

			if (list == null)
			{
				return new JArray();
			}

			var props = new List<JToken>();

            // Using a null expression is allowed and disposes nothing, so the override scope
            // exists only when RetrievePropertiesFromCurrentItem is set.
            using (RetrievePropertiesFromCurrentItem ? context.WithCurrentItemAsOverride() : null)
            {
                foreach (var token in list)
				{
					// Each element gets its own current-item scope, ended before the next element
					// is processed.
					using (context.WithCurrentItem(token))
					{
						// First evaluate the condition
						if (Condition != null && !context.Evaluate(Condition, null, EvaluationContextSource.CurrentToken))
						{
							continue;
						}

						var obj = new JObject();

						// If we only have one selector and its name field is empty, return just the property
						// raw unobjectified (see MB-3076)
						if (this.Selectors.Count == 1 && string.IsNullOrEmpty(this.Selectors.First().MessagePropertyName))
						{
							var val = this.Selectors.First().GetProperty(context);
							props.Add(val);
						}
						else
						{
							// Otherwise wrap it in an object

							foreach (var selector in Selectors)
							{
								var prop = selector.GetProperty(context);
								// JObject.Add throws if two selectors share a MessagePropertyName.
								obj.Add(selector.MessagePropertyName, prop);
							}

							props.Add(obj);
						}
					}
				}					        
            }

			return new JArray(props);
		}

		#region Explicit interface implementations

		/// <summary>
		/// Callers holding an IPropertyGenerator get the same JToken, typed as object.
		/// </summary>
		object IPropertyGenerator.GetValue(EvaluationContext context)
		{
			return GetValue(context);
		}
		#endregion
	}
}
