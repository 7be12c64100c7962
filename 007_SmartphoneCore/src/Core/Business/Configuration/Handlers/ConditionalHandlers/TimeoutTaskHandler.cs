/*
 * Schedules the configured handlers to run once a timeout has passed, by registering a
 * HandlerScheduledTask with the TaskManager service, and lets the current action continue at once.
 * The delay comes from the hour, minute and second context properties when any of them is
 * positive, and from Timeout otherwise. Optional action data and completion notification data are
 * read from the context when the task is built.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    public class TimeoutTaskHandler : DynamicFormActionHandler
    {
        public string HoursTimeoutProperty { get; set; }

        public string MinutesTimeoutProperty { get; set; }

        public string SecondsTimeoutProperty { get; set; }

        public TimeSpan Timeout { get; set; }

        public string TaskName { get; set; }

        public string ActionDataProperty { get; set; }

        public HandlerResults? RunNotificationsOnResult { get; set; }

        public List<IDynamicFormActionHandler> Handlers { get; set; }

        public bool StopInNoComms { get; set; }

        public List<DynamicFormAction> CompletionNotifications { get; set; }

        public IPropertyGenerator CompletionNotificationsActionDataGenerator { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Each part stays 0 when its property name is empty, its value is null, or the value
            // does not parse as an integer.
            int hours = 0, minutes = 0, seconds = 0;

            if (!string.IsNullOrEmpty(HoursTimeoutProperty))
            {
                var timeoutHours = context.GetProperty(HoursTimeoutProperty, ContextSource);
                if (timeoutHours != null)
                {
                    int.TryParse(timeoutHours.ToString(), out hours);
                }
            }

            if (!string.IsNullOrEmpty(MinutesTimeoutProperty))
            {
                var timeoutMinutes = context.GetProperty(MinutesTimeoutProperty, ContextSource);
                if (timeoutMinutes != null)
                {
                    int.TryParse(timeoutMinutes.ToString(), out minutes);
                }
            }

            if (!string.IsNullOrEmpty(SecondsTimeoutProperty))
            {
                var timeoutSeconds = context.GetProperty(SecondsTimeoutProperty, ContextSource);
                if (timeoutSeconds != null)
                {
                    int.TryParse(timeoutSeconds.ToString(), out seconds);
                }
            }

            var timeout = Timeout;
            // Any positive part replaces Timeout entirely: minutes 5 alone gives 00:05:00, while
            // all parts at 0 keep Timeout.
            if (hours > 0 || minutes > 0 || seconds > 0)
            {
                timeout = new TimeSpan(hours, minutes, seconds);
            }

            var actionData = (Newtonsoft.Json.Linq.JObject)null;
            if (!string.IsNullOrEmpty(ActionDataProperty))
            {
                // A value that is not a JSON object leaves the task data null.
                actionData = context.GetProperty(ActionDataProperty, ContextSource) as Newtonsoft.Json.Linq.JObject;
            }

            object taskNotificationsActionData = null;
            if (CompletionNotificationsActionDataGenerator != null)
            {
                // This data is generated now, when the task is scheduled, not when the task
                // finishes.
                taskNotificationsActionData = context.GetValue(CompletionNotificationsActionDataGenerator);
            }

            var tm = ServiceRegistry.RequestService<TaskManager>();
            // Without a registered TaskManager nothing is scheduled, yet the result is still
            // Continue.
            if (tm != null)
            {
                // TaskName becomes the task id, and ContinueWithNoComms is the inverse of
                // StopInNoComms.
                tm.AddUniqueTask(new HandlerScheduledTask()
                {
                    DueTime = timeout,
                    Handlers = Handlers,
                    TaskData = actionData,
                    TaskId = TaskName,
                    RunNotificationsOnResult = RunNotificationsOnResult,
                    TaskNotifications = CompletionNotifications,
                    TaskNotificationsActionData = taskNotificationsActionData,
                    ContinueWithNoComms = !StopInNoComms
                });
            }

            // The handlers run later through the task, so this result does not reflect their
            // outcome.
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
