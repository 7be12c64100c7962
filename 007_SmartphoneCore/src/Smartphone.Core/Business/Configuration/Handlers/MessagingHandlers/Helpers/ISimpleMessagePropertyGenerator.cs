/*
 * Has the same shape as IMessagePropertyGenerator: a property generator with a settable message
 * property name, kept as a separate type.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public interface ISimpleMessagePropertyGenerator : IPropertyGenerator
    {
        string MessagePropertyName { get; set; }
    }
}
