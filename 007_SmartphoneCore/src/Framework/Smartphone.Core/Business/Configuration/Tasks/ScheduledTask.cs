/*
 * Base class for scheduled tasks. It holds timing (DueTime, PollingPeriod, ScheduledTime), the
 * notification actions, and requirement flags whose meaning each subclass supplies. Subclasses do
 * their work in PerformSync and report a bool. Paused and TaskData are excluded from Newtonsoft
 * JSON, so they exist only at run time.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Tasks
{
    public abstract class ScheduledTask : IScheduledTask
    {
        /// <summary>
        /// Every task is named "DefaultTask" until TaskId is set or a subclass overrides it.
        /// </summary>
        private string _taskId = "DefaultTask";

        protected ScheduledTask()
        {
        }

        public abstract bool RequiresAuthentication { get; set; }
        public abstract bool RequiresInApplication { get; set; }
        public string TaskFlag { get; set; }
        public abstract bool RequiresInAppAndAuth { get; set; }
        public TimeSpan DueTime { get; set; }
        public TimeSpan PollingPeriod { get; set; }

        /// <summary>
        /// A hook that subclasses may override; by default it leaves PollingPeriod unchanged.
        /// </summary>
        public virtual void UpdatePollingPeriod()
        {
            // noop
        }

        public IEnumerable<DynamicFormAction> TaskNotifications { get; set; }
        public object TaskNotificationsActionData { get; set; }
        public DateTime? ScheduledTime { get; set; }
        [JsonIgnore] public bool Paused { get; set; }
        /// <summary>
        /// HandlerScheduledTask passes this object as its action data.
        /// </summary>
        [JsonIgnore] public JObject TaskData { get; set; }
        public abstract Task<bool> PerformSync();

        public string EnvironmentName { get; set; }

        public virtual string TaskId
        {
            get => _taskId;
            set => _taskId = value;
        }

        public bool ContinueWithNoComms { get; set; }
    }
}
