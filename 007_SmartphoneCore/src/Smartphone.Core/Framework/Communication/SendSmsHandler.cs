/*
 * Sends a text message whose number and body come from two bag properties, using the SMS provider
 * if one is registered.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class SendSmsHandler : SharedActionHandler
    {
        public string PhoneNumberProperty { get; set; }

        public string MessageContentProperty { get; set; }

        protected async override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var provider = ServiceRegistry.RequestService<ISmsProvider>();
            if (provider != null)
            {
                var phoneValue = context.GetProperty(PhoneNumberProperty, ContextSource);
                var contentValue = context.GetProperty(MessageContentProperty, ContextSource);
                if (phoneValue != null && contentValue != null)
                {
                    // The provider's result becomes the handler's result.
                    var result = await provider.SendSms(phoneValue.ToString(), contentValue.ToString());
                    return result;
                }
            }
            // Reached when no provider is registered or either value is null, so nothing is sent,
            // yet success is reported.
            return true;
        }
    }
}
