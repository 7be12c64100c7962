/*
 * Holds the device's push token and takes each received notification message.
 */
namespace Smartphone.Core.Device.PushNotifications
{
    public interface IPushNotificationService
    {
        string NotificationToken { get; }
        void PushNotificationReceived(PushNotificationMessage  message);
    }
}
