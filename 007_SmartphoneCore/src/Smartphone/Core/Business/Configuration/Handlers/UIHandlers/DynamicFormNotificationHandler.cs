/*
 * Shows a brief notification with an optional background colour and display length, and always
 * returns Continue. The text is formatted either from Params and the evaluation context or from
 * the action's Data.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class DynamicFormNotificationHandler : DynamicFormActionHandler
    {
        public List<DynamicControlMessage> NotificationMessages { get; set; }

        public List<string> Params { get; set; }

        public string BackgroundColor { get; set; }

        public int? NotificationLength { get; set; }

        public SoundType? SoundType { get; set; }

        public bool PlayOnRemoteDevice { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, Smartphone.Core.Business.DynamicForms.EvaluationContext context)
        {
            INotificationService service = ServiceRegistry.RequestService<INotificationService>();
            if (service != null)
            {
                DynamicControlMessage message = NotificationMessages.GetMessage();
                if (Params != null) message.Message = message.Message.FormatParameterMessage(Params, context, ContextSource);
                else message.Message = message.Message.FormatMessage(action.Data);

                // Length precedence is the handler's NotificationLength, then the configuration
                // manager's DefaultNotificationLength, then 3. Example: NotificationLength null
                // with a configured default of 5 gives 5, and with neither set the length is 3.
                int notificationLength = 3;
                if (!NotificationLength.HasValue)
                {
                    var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
                    if (configurationManager != null && configurationManager.DefaultNotificationLength.HasValue)
                        notificationLength = configurationManager.DefaultNotificationLength.Value;
                }
                else
                {
                    notificationLength = NotificationLength.Value;
                }

                // A Toast sound is requested before the notification is shown; a missing sound
                // manager just skips it.
                ServiceRegistry.RequestService<ISoundManager>()?.NotifyMessageBox(NotificationType.Toast, SoundType, PlayOnRemoteDevice);

                // BackgroundColor is passed through unchanged, even when null.
                service.ShowNotification(message, BackgroundColor, notificationLength);
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
