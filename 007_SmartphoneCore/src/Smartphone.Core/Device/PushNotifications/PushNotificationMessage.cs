using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Device.PushNotifications
{
    /// <summary>
    /// A push notification received by the device.
    /// </summary>
    public class PushNotificationMessage
    {
        /// <summary>
        /// The type of notification, used as the identifier of the action it raises.
        /// </summary>
        public string NotificationType { get; set; }

        /// <summary>
        /// The text shown to the user.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The data passed with the action.
        /// </summary>
        public JObject ActionData { get; set; }
    }
}
