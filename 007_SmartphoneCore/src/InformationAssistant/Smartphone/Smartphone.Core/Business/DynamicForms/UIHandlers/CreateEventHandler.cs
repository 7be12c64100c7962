using System;
using System.Globalization;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    /// <summary>
    /// Action handler that can create local calendar event (if supported and permitted).
    /// </summary>
    public class CreateEventHandler : SharedActionHandler
    {
        /// <summary>
        /// Gets or sets the start property.
        /// </summary>
        public string StartProperty { get; set; }

        /// <summary>
        /// Gets or sets the end property.
        /// </summary>
        public string EndProperty { get; set; }

        /// <summary>
        /// Gets or sets the minutes reminder property.
        /// </summary>
        public string ReminderProperty { get; set; }

        /// <summary>
        /// Gets or sets the title property.
        /// </summary>
        public string TitleProperty { get; set; }

        /// <summary>
        /// Gets or sets the notes property.
        /// </summary>
        public string NotesProperty { get; set; }

        /// <summary>
        /// Gets or sets the property that receives the created event result.
        /// </summary>
        public string ResultProperty { get; set; }

        /// <summary>
        /// Handles the process of creating the local calendar event.
        /// </summary>
        /// <param name="context">The evaluation context.</param>
        /// <returns>True if the trigger action completes successfully, false otherwise.</returns>
        protected async override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            ICalendarProvider calendarProvider = ServiceRegistry.RequestService<ICalendarProvider>();
            if (calendarProvider != null)
            {
                // A missing permission provider skips the check and the event is still created. A
                // denied permission reports failure.
                IPermissionProvider provider = ServiceRegistry.RequestService<IPermissionProvider>();
                if (provider != null)
                {
                    if (!await provider.AssertPermission(PermissionCode.Calendar, true))
                    {
                        return false;
                    }
                }

                // An empty property name yields null without any context lookup.
                object start = !string.IsNullOrEmpty(StartProperty) ? context.GetProperty(StartProperty, ContextSource) : null;
                object end = !string.IsNullOrEmpty(EndProperty) ? context.GetProperty(EndProperty, ContextSource) : null;
                object reminder = !string.IsNullOrEmpty(ReminderProperty) ? context.GetProperty(ReminderProperty, ContextSource) : null;
                object title = !string.IsNullOrEmpty(TitleProperty) ? context.GetProperty(TitleProperty, ContextSource) : null;

                object notes = !string.IsNullOrEmpty(NotesProperty) ? context.GetProperty(NotesProperty, ContextSource) : null;

                // Start and title are required. Without either, no event is created, yet success
                // is still reported.
                if ((start != null) && (title != null))
                {
                    DateTime beginTime;
                    // Current culture is tried first, then invariant culture. If both fail,
                    // beginTime is left as DateTime.MinValue.
                    if (!DateTime.TryParse(start.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out beginTime))
                    {
                        DateTime.TryParse(start.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out beginTime);
                    }

                    // MinValue marks a missing or unparsable end, which becomes start plus one
                    // hour; a 09:00 start ends at 10:00.
                    DateTime endTime = DateTime.MinValue;
                    if (end != null)
                    {
                        if (!DateTime.TryParse(end.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out endTime))
                        {
                            DateTime.TryParse(end.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out endTime);
                        }
                    }

                    if (endTime == DateTime.MinValue)
                    {
                        endTime = beginTime + new TimeSpan(1, 0, 0);       // 1hr by default
                    }

                    // A reminder of 0 or an unparsable value is sent as null, meaning no reminder;
                    // "15" becomes 15.
                    int reminderTime = 0;
                    if (reminder != null)
                    {
                        int.TryParse(reminder.ToString(), out reminderTime);
                    }

                    string result = await calendarProvider.CreateEvent(beginTime, endTime, reminderTime != 0 ? (int?)reminderTime : null, title.ToString(), notes != null ? notes.ToString() : null);
                    // The provider's result is stored only when ResultProperty is set.
                    if (!string.IsNullOrEmpty(ResultProperty))
                    {
                        context.UpdateBag(UpdateSource, ResultProperty, result);
                    }
                }
            }

            // Success is reported even when no calendar provider is registered or no event was
            // created.
            return true;
        }
    }
}
