/*
 * Bundles what is needed to show one notification: message, type, button texts, background colour,
 * title icon, duration and back-button behaviour. It also holds a TaskCompletionSource through
 * which whoever shows the notification hands a NotificationResult back to the awaiting caller.
 */
using System.Threading.Tasks;
using Java.Lang;
using Serilog;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Tasks.Model
{
    public class NotificationDetails : Object
    {
        public DynamicControlMessage Msg { get; set; }
        public NotificationType? NotificationType { get; set; }
        public string OkButtonText { get; set; }
        public string CancelButtonText { get; set; }
        public string BackgroundColor { get; set; }
        public VectorTitle TitleIcon { get; set; }

        /// <summary>
        /// Created once per instance in the constructor and not replaceable from outside, so every
        /// awaiter of this notification sees the same result.
        /// </summary>
        public TaskCompletionSource<NotificationResult> TaskCompletionSource { get; private set; }
        /// <summary>
        /// Not set by the constructor, so it stays 0 unless assigned afterwards.
        /// </summary>
        public int Duration { get; set; }
        public bool DisableBackButton { get; set; }

        public NotificationDetails(DynamicControlMessage msg,
            NotificationType? notificationType = null, string okButtonText = null,
            string cancelButtonText = null,
            string bgColor = null, VectorTitle title = null, bool disableBackButton = false)
        {
            Msg = msg;
            NotificationType = notificationType;
            OkButtonText = okButtonText;
            CancelButtonText = cancelButtonText;
            BackgroundColor = bgColor;
            TitleIcon = title;
            DisableBackButton = disableBackButton;
            TaskCompletionSource = new TaskCompletionSource<NotificationResult>();
        }
    }
}
