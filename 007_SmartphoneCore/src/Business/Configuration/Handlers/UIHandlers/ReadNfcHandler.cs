using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class ReadNfcHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }
        public List<DynamicControlMessage> SuccessMessages { get; set; }
        public List<DynamicControlMessage> FailureMessages { get; set; }
        public List<IDynamicFormActionHandler> SuccessHandlers { get; set; }
        public List<IDynamicFormActionHandler> FailureHandlers { get; set; }

        public override async Task<HandlerResult> Handle(
            DynamicFormAction action, EvaluationContext context)
        {
            INfcProvider nfcProvider = ServiceRegistry
                .RequestService<INfcProvider>();
            // Starts empty so that, when no provider is registered, the choice below falls to
            // FailureHandlers.
            string result = string.Empty;

            if (nfcProvider != null)
            {
                result = await nfcProvider.ReadTag();

                if (!string.IsNullOrEmpty(result))
                {
                    // The value is written before any message or nested handler runs, so success
                    // handlers can already read it under PropertyName.
                    context.UpdateBag(
                        UpdateSource, PropertyName,
                        result, false, false);
                    if (SuccessMessages != null)
                    {
                        var notificationService = ServiceRegistry
                            .RequestService<INotificationService>();
                        DynamicControlMessage message = LocaleHelper
                            .GetMessage(SuccessMessages);
                        // Only the success message is formatted, and the tag value read is the
                        // argument.
                        message.Message = MessageHelpers
                            .FormatMessage(message.Message, result);
                        notificationService.ShowNotification(message);
                    }
                }
                else
                {
                    // The failure message is shown as it is, with no value formatted into it.
                    if (FailureMessages != null)
                    {
                        var notificationService = ServiceRegistry
                            .RequestService<INotificationService>();
                        DynamicControlMessage message = LocaleHelper
                            .GetMessage(FailureMessages);
                        notificationService.ShowNotification(message);
                    }
                }
            }

            var handlers = 
                !string.IsNullOrEmpty(result) ?
                    SuccessHandlers : FailureHandlers;
            if (handlers != null)
            {
                foreach (IDynamicFormActionHandler handler in handlers)
                {
                    // Each nested handler takes this handler's profiler run before it is called
                    // with the same action and context.
                    handler.SetProfilerRun(ProfilerRun);
                    HandlerResult handlerResult = await handler
                        .CallHandler(action, context);
                    // Halt or any other non-Continue result skips the remaining handlers and is
                    // passed up unchanged.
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
