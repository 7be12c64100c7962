/*
 * Receives the push registration token and incoming push notifications. A non-empty token
 * registers this instance as the IPushNotificationService, while an empty or null token removes
 * the registration. A message of type "UserLogging" only changes the enabled log areas. Any other
 * message may be logged, is forwarded to the shared dynamic form view model as a data-changed
 * trigger, and is then shown as a notification unless configuration suppresses push toasts.
 */
using Android.Util;
using Newtonsoft.Json.Linq;

using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Device.PushNotifications;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

using Smartphone.App.Android.Framework;
using Smartphone.Core.Business;

namespace Smartphone.App.Android.Business.Providers
{
    public class PushNotificationService : IPushNotificationService, INotificationTokenHost
    {
        public string NotificationToken { get; private set; }

        public void SetRegistrationId(string id)
        {
            NotificationToken = id;
            Log.Debug("Fluid", "NotificationToken is " + NotificationToken);

            if (string.IsNullOrEmpty(id))
            {
                ServiceRegistry.RemoveService<IPushNotificationService>();
            }
            else
            {
                ServiceRegistry.RegisterService<IPushNotificationService>(this);
            }
        }

        public void PushNotificationReceived(PushNotificationMessage message)
        {
            #region Check for a User Logging Notification

            // First we need to check to see if it's a user logging
            // notification.  If it is, we won't forward it to the application.

            if (message.NotificationType == "UserLogging" &&
                message.ActionData != null)
            {
                // LoggingLevel is read as a nullable int, so a missing or null value leaves the
                // log areas unchanged; otherwise the number is cast to LogAreas.
                int? logLevel = ((JToken)message.ActionData).Value<int?>("LoggingLevel");

                if ((LogAreas?)logLevel != null)
                    LogAreaHelper.SetLogAreas((LogAreas)logLevel);

                // Logging notifications return here whether or not a level was present, so they
                // never reach the form or the notification display.
                return;
            }

            #endregion

            var logging = ServiceRegistry.RequestService<ILoggingHandler>();

            if (logging != null)
            {
                if (logging.LogFrameworkEvents || LogAreaHelper.ShouldLog(LogAreas.Notifications))
                {
                    // Absent action data is logged as an empty string.
                    string data = message.ActionData?.SerializeToJsonString();
                    if (data == null)
                    {
                        data = string.Empty;
                    }

                    logging.LogMessage(LoggingLevel.Standard,
                             $"Push notification received of type {message.NotificationType} with data: {data}");
                }
            }

            // Now process the message.

            var dynamicFormViewModelShared = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            // The notification type becomes the trigger identifier, and the action data is passed
            // on unchanged.
            dynamicFormViewModelShared?.ProcessEvent(new DynamicFormAction(ActionType.RegisterDataChangedTrigger)
            {
                Identifier = message.NotificationType,
                Data = message.ActionData
            });

            var configService = ServiceRegistry.RequestService<IConfigurationManager>();

            // Check to see if we need to show a toast or not.
            if (configService != null && configService.SuppressPushToast)
                return;

            var notification = ServiceRegistry.RequestService<INotificationService>();
            if (notification != null && message != null)
            {
                if (configService != null && configService.VibrateOnPushNotification)
                {
                    ServiceRegistry.RequestService<IHapticProvider>()?.PlaySimpleHaptic(HapticFeedbackStyle.Success);
                }

                // The toast uses LCID "*" and an empty caption, so only the message text is shown.
                notification.ShowNotification(new DynamicControlMessage
                {
                    LCID = "*",
                    Message = message.Message,
                    Caption = string.Empty
                });
            }
        }
    }
}
