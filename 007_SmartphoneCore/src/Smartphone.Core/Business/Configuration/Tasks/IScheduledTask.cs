using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;

namespace Smartphone.Core.Business.Configuration.Tasks
{
    /// <summary>
    /// IScheduled Task Interface, all scheduled tasks must implement this interface.  
    /// 
    /// Methods or scheduled tasks and scheduled interrogations both live in this interface.  Both have
    /// similar properties but have different usage.
    /// 
    /// WARNING: THIS INTERFACE AND THE CLASSES THAT IMPLEMENT IT ALL ARE SERIALIZED AND SAVED 
    /// ON THE DEVICE AS YOU ADD CHANGE THIS INTERFACE MAKE SURE YOU ARE NOT BREAKING PREVIOUS
    /// IMPLEMTATIONS.  ADD ONLY FORWARD SECURITY!
    /// </summary>
    public interface IScheduledTask
    {
        /// <summary>
        /// Indicates if the scheduled task requires authentication to run
        /// </summary>
        bool RequiresAuthentication { get; }
        /// <summary>
        /// Indicates if the task should run in the appliation always.  Typically will run in
        /// mobile service as well.
        /// </summary>
        bool RequiresInApplication { get; }
        /// <summary>
        /// Indiciates if the task should only run in the applciation
        /// if the user is authenticated.
        /// </summary>
        bool RequiresInAppAndAuth { get; }
        /// <summary>
        /// A tag to identify teh task, prviously used when task executed in framework.
        /// </summary>
        string TaskFlag { get; }
        /// <summary>
        /// This method does the actual work of the task synchonously.
        /// Use it to block thread when async works does something.
        /// </summary>
        /// <returns>True if sync was successful, false otherwise.</returns>
        Task<bool> PerformSync();
        /// <summary>
        /// When to start the scheduled task
        /// </summary>
        TimeSpan DueTime { get; }
        /// <summary>
        /// How ofter to run the scheduled task
        /// </summary>
        TimeSpan PollingPeriod { get; }

        /// <summary>
        /// When the polling period is updated this method will be called
        /// If the process is not my job to update up the polling period
        /// </summary>
        void UpdatePollingPeriod();        
        
        /// <summary>
        /// The actions to execute after the scheduled task has successfully completed.
        /// </summary>
        IEnumerable<DynamicFormAction> TaskNotifications { get; set; }

        /// <summary>
        /// The propbag that is passed to the task notification when one is executed.
        /// </summary>
        object TaskNotificationsActionData { get; }

        /// <summary>
        /// The time the task should be scheduled to run next.
        /// </summary>
        DateTime? ScheduledTime { get; set; }

        /// <summary>
        /// Unique Identifier for the scheduled task.
        /// </summary>
        string TaskId { get; set; }

        /// <summary>
        /// The name of the environment
        /// </summary>
        string EnvironmentName { get; set; }

        /// <summary>
        /// Flag that will cause the task to continue with no coms if they are unavailable.
        /// </summary>
        bool ContinueWithNoComms { get; set; }
        /// <summary>
        /// Flag that tells the scheduler not to run the task on the next update.
        /// </summary>
        [JsonIgnore]
        bool Paused { get; set; }
        /// <summary>
        /// Store any data that needs to travel with the scheduled task here.  You will a instance of
        /// this scheduled task that may contain your data in a scheduled notification.
        /// </summary>
        JObject TaskData { get; set; }
    }
}
