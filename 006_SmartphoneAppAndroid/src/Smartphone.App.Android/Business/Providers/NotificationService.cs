/*
 * Sends dialog and toast-style notifications to the main thread through a shared Android Handler,
 * wrapping each one in NotificationDetails as a Message object. The dialog overloads return the
 * task of the notification's TaskCompletionSource, which the caller awaits for the user's answer.
 * ShowNotification holds messages back in an instance queue while the permission provider is
 * waiting for user input. ProcessQueuedMessages must be called afterwards to send them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Smartphone.App.Android.Business.Tasks.Model;
using Smartphone.App.Android.Framework.Handlers;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Providers
{
    public class NotificationService : INotificationService
    {
        /// <summary>
        /// Static, so every instance posts to the same handler, which the first constructor creates
        /// on the main looper.
        /// </summary>
        private static Handler _uiHandler;
        private readonly List<Message> _queuedMessages;
        private IPermissionProvider _permissionProvider;

        public NotificationService()
        {
            if (_uiHandler == null)
                _uiHandler = new ShowNotificationHandler(Looper.MainLooper);
            _queuedMessages = new List<Message>();
        }

        public Task<NotificationResult> ShowMessage(DynamicControlMessage msg, NotificationType button,
            VectorTitle title = null, bool backButtonDisabled = false)
        {
            var configManager = ServiceRegistry.RequestService<IConfigurationManager>();
            // A default icon for the button type is used only when the caller passed no title.
            if (configManager != null && title == null && configManager.DefaultMessageIcons != null && configManager.DefaultMessageIcons.ContainsKey(button))
            {
                title = configManager.DefaultMessageIcons[button];
            }

            NotificationDetails notification = new NotificationDetails(msg, button,
                DynamicControlHelpers.CurrentLabel(SystemMessages.OKLabel),
                DynamicControlHelpers.CurrentLabel(SystemMessages.CancelLabel), null, title, backButtonDisabled);

            _uiHandler.SendMessage(new Message { Obj = notification });

            return notification.TaskCompletionSource.Task;
        }

        public Task<NotificationResult> ShowMessage(DynamicControlMessage msg, string okButtonText,
            string cancelButtonText, VectorTitle title = null, bool backButtonDisabled = false)
        {
            NotificationDetails notification = new NotificationDetails(msg, NotificationType.OkCancel, okButtonText,
                cancelButtonText, null, title, backButtonDisabled);

            _uiHandler.SendMessage(new Message { Obj = notification });

            return notification.TaskCompletionSource.Task;
        }

        public void ShowNotification(DynamicControlMessage msg, string bgColor = null, int? duration = null)
        {
            Message msgToSend = new Message
            {
                Obj = new NotificationDetails(msg, null, null, null, null, null)
                {
                    BackgroundColor = bgColor,
                    Duration = duration != null ? duration.Value : 3
                }
            };

            if (_permissionProvider == null)
            {
                _permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
            }

            // The provider is looked up lazily and cached once found. While it reports waiting for
            // input, the message is queued instead of sent.
            if (_permissionProvider != null && _permissionProvider.IsWaitingUserInput())
            {
                _queuedMessages.Add(msgToSend);
                return;
            }

            _uiHandler.SendMessage(msgToSend);
        }

        public void ProcessQueuedMessages()
        {
            foreach (var queuedMessage in _queuedMessages)
            {
                // Queued messages are sent in the order they were added, and then the queue is
                // emptied.
                _uiHandler.SendMessage(queuedMessage);
            }
            _queuedMessages.Clear();
        }
    }
}
