/*
 * Adds a settable message property name to the generated-value generator, through the
 * IMessagePropertyGenerator interface.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class GeneratedMessagePropertyGenerator : GeneratedPropertyGenerator, IMessagePropertyGenerator
    {
        // IMessagePropertyGenerator
        public string MessagePropertyName { get; set; }
    }
}
