/*
 * Contract for building a JSON value from an evaluation context. It has an optional condition, a
 * target message property name, a flag for reading from the current item, and an optional context
 * source.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public interface IObjectBuilder
    {
        ICondition Condition { get; set; }
        string MessagePropertyName { get; set; }
        JToken GetValue(EvaluationContext context);
        bool RetrievePropertiesFromCurrentItem { get; set; }
        EvaluationContextSource? Source { get; set; }
    }
}
