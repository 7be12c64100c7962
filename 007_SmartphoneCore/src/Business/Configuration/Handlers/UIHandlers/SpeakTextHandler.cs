using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class SpeakTextHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }

        public override async Task<HandlerResult> Handle(
            DynamicFormAction action, EvaluationContext context)
        {
            object textObj = context.GetProperty(PropertyName, ContextSource, false);

            // Nothing is spoken when the property is null, its text is empty, or no speech
            // provider is registered, and the chain continues in each of these cases.
            if (textObj != null)
            {
                string text = textObj.ToString();
                ISpeechProvider speechProvider = ServiceRegistry
                    .RequestService<ISpeechProvider>();
                if (speechProvider != null && !string.IsNullOrEmpty(text))
                {
                    await speechProvider.Speak(text);
                }
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
