/*
 * Looks up PropertyName in the evaluation context with the property bag as the source. The token
 * argument is ignored, so the value never comes from the JSON passed in.
 */
namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
    using Smartphone.Core.Business.DynamicForms;

    using Newtonsoft.Json.Linq;

    public class JsonLoadBaggedPropertyOperation : IJsonPropertyOperation
    {
        public string PropertyName
        {
            get;
            set;
        }

        public string SubToken
        {
            get;
            set;
        }

        public object GetProperty(JToken obj, EvaluationContext context)
        {
            return context.GetProperty(this.PropertyName, EvaluationContextSource.PropertyBag, false);
        }
    }
}
