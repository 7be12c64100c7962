/*
 * Produces a property value by handing the configured generator and the current token to the
 * evaluation context, and returns whatever the context yields; the token is not read here.
 */
namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
    using Smartphone.Core.Business.DynamicForms;

    using Newtonsoft.Json.Linq;

    public class JsonGeneratePropertyOperation : IJsonPropertyOperation
    {
        public IPropertyGenerator Generator
        {
            get;
            set;
        }

        public object GetProperty(JToken obj, EvaluationContext context)
        {
            return context.GetValue(this.Generator, obj);
        }

        public string SubToken
        {
            get;
            set;
        }
    }
}
