/*
 * Builds a nested JSON object for a message from child generators, and can act as a property
 * generator or as an object builder. When Condition passes, fixed and dynamically named properties
 * are evaluated against one source and added through a setter built from ObjectCreationOptions.
 * GenerateAsList wraps the result in a one-element array.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class SubObjectBuilder : IMessagePropertyGenerator, IPropertyGenerator, IObjectBuilder
    {
        public string                           MessagePropertyName               { get; set; }
        public bool                             GenerateAsList                    { get; set; }
        public ICondition                       Condition                         { get; set; }
        public bool                             RetrievePropertiesFromCurrentItem { get; set; }
        public EvaluationContextSource?         Source                            { get; set; }
        public List<IMessagePropertyGenerator>  Properties                        { get; set; }
        public List<IDynamicMessagePropertyGenerator> DynamicProperties           { get; set; }
        public ObjectCreationOptions            ObjectCreationOptions             { get; set; }

        /// <summary>
        /// Created on first use and then reused, so later changes to ObjectCreationOptions do not
        /// reach it.
        /// </summary>
        JPropertySetter _setter;
        
        public object GetValue(EvaluationContext context)
        {
            if (Condition != null && !context.Evaluate(Condition))
            {
                return null;
            }

            var setter = _setter ?? (_setter = JPropertySetter.Create(this.ObjectCreationOptions));

	        // An explicit Source wins; otherwise the flag picks the current token or the current
	        // state.
	        var source = Source ?? (RetrievePropertiesFromCurrentItem ? EvaluationContextSource.CurrentToken : EvaluationContextSource.CurrentState);

	        var data = new JObject();

	        foreach (var property in Properties)
	        {
		        var value = context.GetValue(property, source: source);
		        setter.AddProperty(data, property.MessagePropertyName, value);
	        }

	        if (DynamicProperties != null)
	        {
		        foreach (var property in DynamicProperties)
		        {
			        var value = context.GetValue(property, source: source);
			        var pName = context.GetValue(property.MessagePropertyNameGenerator, source: source);

			        // A dynamic property whose name evaluates to null or empty text is skipped,
			        // though its value has already been computed.
			        if (pName != null)
			        {
				        var str = pName.ToString();

				        if (!string.IsNullOrEmpty(str))
				        {
					        setter.AddProperty(data, str, value);
				        }
			        }
		        }
	        }

	        if (GenerateAsList)
	        {
		        return new JArray{ data };
	        }

	        return data;
		}

		/// <summary>
		/// The object-builder call goes through the context as a property generator and gives null
		/// when the result is not a JToken.
		/// </summary>
		JToken IObjectBuilder.GetValue(EvaluationContext context)
        {
            return context.GetValue((IPropertyGenerator)this) as JToken;
        }
    }
}
