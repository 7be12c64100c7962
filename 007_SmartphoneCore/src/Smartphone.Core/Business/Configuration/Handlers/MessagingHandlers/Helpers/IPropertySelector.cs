/*
 * Contract for reading a JSON token from an evaluation context, pairing a PropertyName with a
 * MessagePropertyName.
 */
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public interface IPropertySelector
    {
        string MessagePropertyName { get; set; }
        string PropertyName { get; set; }

        JToken GetProperty(EvaluationContext context);
    }
}
