using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class WriteNfcHandler : DynamicFormActionHandler
    {
        public List<DynamicControlMessage> SuccessMessages { get; set; }
        public List<DynamicControlMessage> FailureMessages { get; set; }
        public List<IDynamicFormActionHandler> SuccessHandlers { get; set; }
        public List<IDynamicFormActionHandler> FailureHandlers { get; set; }
        public string PropertyName { get; set; }

        public override async Task<HandlerResult> Handle(
            DynamicFormAction action, EvaluationContext context)
        {
            INfcProvider nfcProvider = ServiceRegistry
                .RequestService<INfcProvider>();
            // Requested up front because both message branches below use it.
            INotificationService notificationService = ServiceRegistry
                .RequestService<INotificationService>();
            string result = string.Empty;

            if (nfcProvider != null)
            {
                // The property must already be a string; a value of any other type casts to null
                // and is treated as empty content, so no write is attempted.
                string content = context
                    .GetProperty(PropertyName, ContextSource) as string;
                if (!string.IsNullOrEmpty(content))
                { 
                    result = await nfcProvider.WriteTag(content);
                    if (!string.IsNullOrEmpty(result) &&
                        (SuccessMessages != null))
                    {
                        DynamicControlMessage message = LocaleHelper
                            .GetMessage(SuccessMessages);
                        // Success messages are formatted with the content that was written, not
                        // with the string the provider returned.
                        message.Message = MessageHelpers
                            .FormatMessage(message.Message, content);
                        notificationService.ShowNotification(message);
                    }
                }

                // This check also covers empty content, where no write was attempted, so the
                // failure message may be formatted with a null or empty content value.
                if (string.IsNullOrEmpty(result) && (FailureMessages != null))
                {
                    DynamicControlMessage message = LocaleHelper
                        .GetMessage(FailureMessages);
                    message.Message = MessageHelpers
                        .FormatMessage(message.Message, content);
                    notificationService.ShowNotification(message);
                }
            }

            // With no provider, result stays empty and the failure handlers run without any
            // notification being shown.
            var handlers =
                !string.IsNullOrEmpty(result) ?
                    SuccessHandlers : FailureHandlers;
            if (handlers != null)
            {
                foreach (IDynamicFormActionHandler handler in handlers)
                {
                    // Each nested handler takes this handler's profiler run and is called with the
                    // same action and context, and any result other than Continue ends the loop
                    // and is returned.
                    handler.SetProfilerRun(ProfilerRun);
                    HandlerResult handlerResult = await handler
                        .CallHandler(action, context);
                    if (handlerResult.Result != HandlerResults.Continue)
                    {
                        return handlerResult;
                    }
                }
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
