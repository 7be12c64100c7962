/*
 * Contract for producing a value, typed as object, from an evaluation context.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public interface IPropertyGenerator
    {
        object GetValue(EvaluationContext context);
    }
}
