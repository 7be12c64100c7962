/*
 * Evaluates a property generator against the context and writes its result, converted with
 * JToken.FromObject, into a key of the given JSON object, as a list property updater.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class PropertyGeneratorPropertyUpdater : IListPropertyUpdater
    {
        public string DestinationPropertyName { get; set; }

        public IPropertyGenerator PropertyGenerator { get; set; }

		public bool UseCurrentItemAsSource { get; set; }
		
        public void UpdateProperty(JObject jo, EvaluationContext context, EvaluationContextSource? source)
        {
            var result = context.GetValue(PropertyGenerator);

            // A null result leaves jo unchanged.
            if (result == null)
            {
                return;
            }

            jo[DestinationPropertyName] = JToken.FromObject(result);
        }
    }
}
