/*
 * Adds a settable message property name to the credential-lookup generator, through the
 * IMessagePropertyGenerator interface.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class AuthValueMessagePropertyGenerator : AuthValuePropertyGenerator, IMessagePropertyGenerator
    {
        // IMessagePropertyGenerator
        public string MessagePropertyName { get; set; }
    }
}
