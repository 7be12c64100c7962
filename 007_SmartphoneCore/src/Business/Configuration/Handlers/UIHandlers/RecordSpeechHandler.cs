using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class RecordSpeechHandler : DynamicFormActionHandler
    {
        public string ResultProperty { get; set; }
        public string RecordingFlagProperty { get; set; }
        public int TimeoutMs { get; set; }

        public override async Task<HandlerResult> Handle(
            DynamicFormAction action, EvaluationContext context)
        {
            ISpeechProvider speechProvider = ServiceRegistry
                .RequestService<ISpeechProvider>();

            // When RecordingFlagProperty is set, it holds true while the recording is awaited and
            // is set back to false once the text has been stored.
            if (!string.IsNullOrEmpty(RecordingFlagProperty))
            {
                context.UpdateBag(UpdateSource,
                    RecordingFlagProperty, true, false, false);
            }
            string text = await speechProvider.RecordSpeech(TimeoutMs);
            // The text is stored as the provider returned it, whether or not it is empty.
            context.UpdateBag(UpdateSource,
                ResultProperty, text, false, false);
            if (!string.IsNullOrEmpty(RecordingFlagProperty))
            {
                context.UpdateBag(UpdateSource,
                    RecordingFlagProperty, false, false, false);
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
