/*
 * Shows one OK message box built from the configured messages, with an optional sound, and always
 * returns Continue, whatever the user does.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class DynamicFormMessageHandler : DynamicFormActionHandler, IMessageBox
    {
        public List<DynamicControlMessage> Messages { get; set; }

        public List<string> Params { get; set; }

        public VectorTitle VectorTitle { get; set; }

        public SoundType? SoundType { get; set; }

        public bool DisableBackButton { get; set; }

        public bool PlayOnRemoteDevice { get; set; }
        
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            INotificationService notification = ServiceRegistry.RequestService<INotificationService>();
            if (notification != null)
            {
                // When Params is set, the message is filled from the evaluation context; otherwise
                // it is formatted from the action's Data.
                DynamicControlMessage message = Messages.GetMessage();
                if (Params != null) message.Message = message.Message.FormatParameterMessage(Params, context, ContextSource);
                else message.Message = message.Message.FormatMessage(action.Data);

                // The sound notification is requested before the box appears, and is skipped if no
                // sound manager is registered.
                ServiceRegistry.RequestService<ISoundManager>()?.NotifyMessageBox(NotificationType.Ok, SoundType, PlayOnRemoteDevice);
                SetProfilerState(false);
                // The message is waited on synchronously through Result, so Handle returns only
                // after the ShowMessage task completes. The returned value is not used.
                var result = notification.ShowMessage(message, NotificationType.Ok, VectorTitle, DisableBackButton).Result;
                SetProfilerState(true);
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
