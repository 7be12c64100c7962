/*
 * Handles Firebase Cloud Messaging for the app. FcmTokenRefreshService reacts to a token refresh
 * by starting FcmRegistrationService. FcmMessageHandlerService reads "msg", "type" and an optional
 * "actionData" from each data message. If the app is not known to be in the foreground, it posts a
 * system notification. It then passes a PushNotificationMessage to the PushNotificationService.
 * ShowNotification chooses a high or normal channel from the configured HighPriorityNotifications
 * list. On Android O and later it creates the channel on demand; on older versions it sets
 * priority and sound on the notification itself.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using Firebase.Iid;
using Firebase.Messaging;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Providers;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Device.PushNotifications;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Android.Services.FCM
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FcmTokenRefreshService : FirebaseInstanceIdService
    {
        public override void OnTokenRefresh()
        {
            // The registration service is started before the base handler runs.
            this.StartService(new Intent(this, typeof(FcmRegistrationService)));
            base.OnTokenRefresh();
        }
    }

    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FcmMessageHandlerService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {

            // Messages with no data payload are dropped, with no notification and no event.
            if (message?.Data != null && message.Data.Any())
            {
                message.Data.TryGetValue("msg", out string msgBody);
                message.Data.TryGetValue("type", out string notificationType);
                // A missing or empty "msg" skips both the notification and the push event.
                if (!string.IsNullOrEmpty(msgBody))
                {
                    // If Application is not a PelsaroApplication, it is treated as being in the
                    // background, so the notification is still shown.
                    if (!(Application is PelsaroApplication pelsaroApplicationInstance) || pelsaroApplicationInstance.IsInBackground)
                    {
                        ShowNotification(msgBody, notificationType);
                    }

                    #region execute Push Notification Received Event

                    // The as cast yields null when the registered service has a different type,
                    // and then no event is raised.
                    var pushNotificationService = ServiceRegistry.RequestService<IPushNotificationService>() as PushNotificationService;

                    JObject actionData = null;

                    if (message.Data.TryGetValue("actionData", out var actionDataAsStr))
                    {
                        if (!string.IsNullOrEmpty(actionDataAsStr))
                        {
                            // Malformed JSON is ignored: the event is still raised, with
                            // ActionData left null.
                            try
                            {
                                actionData = actionDataAsStr.ParseJsonIgnoreLineInfo();
                            }
                            catch (Exception)
                            {
                                actionData = null;
                            }
                        }
                    }

                    pushNotificationService?.PushNotificationReceived(new PushNotificationMessage
                    {
                        NotificationType = notificationType,
                        Message = msgBody,
                        ActionData = actionData
                    });

                    #endregion
                }
            }
        }

        // These strings are the channel IDs. The labels users see come from DynamicControlHelpers,
        // and a channel that already exists keeps its original settings.
        public static readonly string HighNotificationId = "High Priority Push notification";
        public static readonly string NormalNotificationId = "Push notification";

        private bool IsHighPriority(IConfigurationManager config, string notificationType)
        {
            // A missing configuration or missing list means every type is treated as normal
            // priority.
            if (config?.HighPriorityNotifications == null) return false;

            return config.HighPriorityNotifications.Contains(notificationType);
        }

        // The application name is computed once per service instance, when the first notification
        // is built.
        private readonly Lazy<string> _applicationName = new(PelsaroApplication.GetApplicationName);

        private void ShowNotification(string text, string notificationType)
        {
            if (GetSystemService(Context.NotificationService) is NotificationManager notificationManager)
            {
                var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();

                // This setting stops only the system notification; OnMessageReceived still raises
                // the push event afterwards.
                if (configurationManager != null && configurationManager.NotificationOffInBackground)
                {
                    return;
                }

                // Main/Launcher together with ClearTop and SingleTop brings an existing
                // MainActivity to the front instead of stacking a new one.
                var intent = new Intent(this, typeof(MainActivity)).SetAction(Intent.ActionMain)
                    .AddCategory(Intent.CategoryLauncher)
                    .AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                var contentIntent = PendingIntent.GetActivity(this, 0, intent, 0);

                int backgroundColor = 0x93F0;
                Notification notification;
                bool highPriority = IsHighPriority(configurationManager, notificationType);
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    string channelLabel = highPriority ? DynamicControlHelpers.CurrentLabel(AppMessages.HighPushNotificationChannelLabel) : DynamicControlHelpers.CurrentLabel(AppMessages.PushNotificationChannelLabel);
                    // The channel is created only when absent, so importance is fixed by the first
                    // notification of each kind; later changes to priority lists do not alter an
                    // existing channel.
                    if (notificationManager.GetNotificationChannel(highPriority ? HighNotificationId : NormalNotificationId) == null)
                    {
                        var channel = new NotificationChannel(
                            highPriority ? HighNotificationId : NormalNotificationId,
                            channelLabel,
                            highPriority ? NotificationImportance.High : NotificationImportance.Low);
                        notificationManager.CreateNotificationChannel(channel);
                    }
                    var builder = new Notification.Builder(this, highPriority ? HighNotificationId : NormalNotificationId)
                        .SetContentTitle(_applicationName.Value)
                        .SetContentText(text)
                        .SetContentIntent(contentIntent)
                        .SetGroup(notificationType)
                        .SetSmallIcon(Resource.Drawable.ic_notification)
                        .SetAutoCancel(true)
                        .SetColor(backgroundColor);
                    notification = builder.Build();
                }
                else
                {
                    // Before Android O there are no channels, so priority and sound are set on the
                    // built notification below.
                    var builder = new NotificationCompat.Builder(this)
                        .SetContentTitle(_applicationName.Value)
                        .SetContentText(text)
                        .SetContentIntent(contentIntent)
                        .SetGroup(notificationType)
                        .SetSmallIcon(Resource.Drawable.ic_notification)
                        .SetAutoCancel(true)
                        .SetColor(backgroundColor);
                    notification = builder.Build();
                    if (highPriority)
                    {
                        notification.Priority = NotificationCompat.PriorityHigh;
                        notification.Sound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                    }
                    else
                        notification.Priority = NotificationCompat.PriorityLow;
                }

                // The ID comes from the type's hash code, so within one process a new notification
                // of the same type replaces the previous one. Every null type shares ID 0.
                var id = notificationType?.GetHashCode() ?? 0;
                notificationManager.Notify(id, notification);
            }
        }
    }
}
