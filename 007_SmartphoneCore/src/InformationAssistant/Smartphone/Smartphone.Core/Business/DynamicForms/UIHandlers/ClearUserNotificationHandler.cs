using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers

{
    /// <summary>
    /// Action handler that can clear a user notification (if present) given a unique key.
    /// </summary>
    public class ClearUserNotificationHandler : SharedActionHandler
    {
        /// <summary>
        /// Gets or sets the notification id to clear.
        /// </summary>
        public string NotificationName { get; set; }

        /// <summary>
        /// Gets or sets the value that indicates if the value is a context bag or property value.
        /// </summary>
        public string NotificationNameProperty { get; set; }

        /// <summary>
        /// Handles the UI state for the form.
        /// </summary>
        /// <param name="context">The evaluation context.</param>
        protected async override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            UserNotificationManager manager = ServiceRegistry.RequestService<UserNotificationManager>();
            if (manager != null)
            {
                // NotificationName is the default key. A lookup replaces it only when
                // NotificationNameProperty is set and resolves to a non-null value, so a value of
                // 42 clears "42".
                string key = NotificationName;
                if (!string.IsNullOrEmpty(NotificationNameProperty))
                {
                    object val = context.GetProperty(NotificationNameProperty, ContextSource);
                    if (val != null)
                    {
                        key = val.ToString();
                    }
                }

                // If nothing is configured, the key passed here can be null.
                manager.ClearNotification(key);
            }
            // Success is reported even when no notification manager is registered.
            return true;
        }
    }
}
