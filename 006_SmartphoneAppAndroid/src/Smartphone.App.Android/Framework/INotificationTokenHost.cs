namespace Smartphone.App.Android.Framework
{
    /// <summary>
    /// Takes the push notification token the device is registered under; null when the registration failed.
    /// </summary>
    public interface INotificationTokenHost
    {
        void SetRegistrationId(string id);
    }
}
