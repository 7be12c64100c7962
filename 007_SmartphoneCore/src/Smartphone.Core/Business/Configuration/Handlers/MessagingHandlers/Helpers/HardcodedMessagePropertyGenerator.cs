/*
 * Adds a settable message property name to the fixed-value generator, through the
 * IMessagePropertyGenerator interface.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class HardcodedMessagePropertyGenerator : HardcodedPropertyGenerator, IMessagePropertyGenerator
    {
        // IMessagePropertyGenerator
        public string MessagePropertyName { get; set; }
    }
}
