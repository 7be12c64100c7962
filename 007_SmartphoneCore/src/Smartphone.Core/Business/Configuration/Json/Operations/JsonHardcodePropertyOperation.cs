/*
 * Returns the configured Value string whatever token and context are passed, so a fixed value can
 * be used wherever a property operation is expected.
 */
namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
    using Smartphone.Core.Business.DynamicForms;

    using Newtonsoft.Json.Linq;

    public class JsonHardcodePropertyOperation : IJsonPropertyOperation
    {
        public string Value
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
            return this.Value;
        }
    }
}
