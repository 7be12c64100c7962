using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    /// <summary>
    /// Shows a message and halts when Condition evaluates false. When the condition holds, the list
    /// continues with no message.
    /// </summary>
    public class ValidationMessageHandler : DynamicFormActionHandler, IMessageBox
    {
        public ICondition Condition { get; set; }
        public List<DynamicControlMessage> Messages { get; set; }
        public VectorTitle VectorTitle { get; set; }
        public List<string> Params { get; set; }
        public SoundType? SoundType { get; set; }
        public bool DisableBackButton { get; set; }

        public bool PlayOnRemoteDevice { get; set; }

        public override async Task<HandlerResult> Handle(Actions.DynamicFormAction action, DynamicForms.EvaluationContext context)
        {
            // The local context source is used when ContextSource is unset.
            if (!context.Evaluate(Condition, contextSource: ContextSource ?? EvaluationContextSource.Local))
            {
                var notification = ServiceRegistry.RequireService<INotificationService>();
                var message = LocaleHelper.GetMessage(Messages);
                // Params are substituted into the localized message before it is shown.
                message.Message = MessageHelpers.FormatParameterMessage(message.Message, Params, context, null);

                ServiceRegistry.RequestService<ISoundManager>()?.NotifyMessageBox(NotificationType.Ok, SoundType, PlayOnRemoteDevice);

                // Profiling is switched off around the dialog, which waits for the user, and
                // switched back on before halting.
                SetProfilerState(false);

                await notification.ShowMessage(message, NotificationType.Ok, VectorTitle, DisableBackButton);
                SetProfilerState(true);
                return new HandlerResult(HandlerResults.Halt);
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
