/*
 * A property generator that also carries a settable message property name.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public interface IMessagePropertyGenerator : IPropertyGenerator
    {
        string MessagePropertyName { get; set; }
    }
}
