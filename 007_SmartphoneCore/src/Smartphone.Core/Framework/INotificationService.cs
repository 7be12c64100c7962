/*
 * Contract for messages and notifications. The two ShowMessage overloads pick buttons either by
 * NotificationType or by custom texts, and both resolve to a NotificationResult. ShowNotification
 * returns void, with optional colour and length.
 */
using Smartphone.Core.Business.Configuration.Controls;
using System.Threading.Tasks;

namespace Smartphone.Core.Framework
{
    public interface INotificationService
    {
        /// <summary>
        /// The button type defaults to Ok, vectorTitle to null, and the back button stays enabled
        /// unless disableBackButton is true.
        /// </summary>
        Task<NotificationResult> ShowMessage(DynamicControlMessage message, NotificationType button = NotificationType.Ok, VectorTitle vectorTitle = null, bool disableBackButton = false);

        Task<NotificationResult> ShowMessage(DynamicControlMessage message, string okButtonText, string cancelButtonText, VectorTitle vectorTitle = null, bool backButtonDisabled = false);

        void ShowNotification(DynamicControlMessage message, string bgColor = null, int? notificationLength = null);
    }

    public enum NotificationType
    {
        Ok,
        OkCancel,
        YesNo,
        Custom,
        Toast,
        Error
    }

    /// <summary>
    /// Unknown is 0, the value of an unset result. OK is an alias equal to Ok.
    /// </summary>
    public enum NotificationResult
    {
        Unknown,
        Ok,
        Cancel,
        OK = Ok
    }
}
