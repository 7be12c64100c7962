namespace Smartphone.Core.SAL
{
    /// <summary>
    /// Registers the device's push notification token for a user with the server; the server answers with the registration id.
    /// </summary>
    public class NotificationRegistration
    {
        public string User { get; set; }

        public string Location { get; set; }

        public string Platform { get; set; }

        public string SerialNumber { get; set; }

        public string NotificationToken { get; set; }

        public string RegistrationId { get; set; }
    }
}
