using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Framework
{
    /// <summary>
    /// Wraps the platform's <see cref="INotificationService"/> so that every message shown to the user,
    /// and the user's answer to it, is written to the log.
    /// </summary>
    public class NotificationServiceDecorator : INotificationService
    {
        public NotificationServiceDecorator(INotificationService implementation)
        {
            Implementation = implementation;
        }

        /// <summary>
        /// The platform's notification service.
        /// </summary>
        public INotificationService Implementation { get; private set; }

        public async Task<NotificationResult> ShowMessage(DynamicControlMessage message, NotificationType button, VectorTitle vectorTitle = null, bool backButtonDisabled = false)
        {
            Log("Message shown ({0}): {1} {2}", button, message?.Caption, message?.Message);
            var result = await Implementation.ShowMessage(message, button, vectorTitle, backButtonDisabled);
            Log("Message answered {0}: {1}", result, message?.Message);
            return result;
        }

        public async Task<NotificationResult> ShowMessage(DynamicControlMessage message, string okButtonText, string cancelButtonText, VectorTitle vectorTitle = null, bool backButtonDisabled = false)
        {
            Log("Message shown ({0}/{1}): {2} {3}", okButtonText, cancelButtonText, message?.Caption, message?.Message);
            var result = await Implementation.ShowMessage(message, okButtonText, cancelButtonText, vectorTitle, backButtonDisabled);
            Log("Message answered {0}: {1}", result, message?.Message);
            return result;
        }

        public void ShowNotification(DynamicControlMessage message, string bgColor = null, int? notificationLength = null)
        {
            Log("Notification shown: {0} {1}", message?.Caption, message?.Message);
            Implementation.ShowNotification(message, bgColor, notificationLength);
        }

        private static void Log(string format, params object[] args)
        {
            var logger = ServiceRegistry.RequestService<ILoggingHandler>();
            if (logger != null && (logger.LogFrameworkEvents || LogAreaHelper.ShouldLog(LogAreas.Other)))
            {
                logger.LogMessage(LoggingLevel.Information, string.Format(format, args));
            }
        }
    }
}
