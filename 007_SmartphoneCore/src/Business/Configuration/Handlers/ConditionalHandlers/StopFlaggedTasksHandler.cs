/*
 * Asks the registered TaskManager to stop the tasks carrying TaskFlag. It then reports success
 * through an already-completed true task, without awaiting anything, so all the work happens
 * synchronously inside SharedHandlerImpl.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    /// <summary>
    /// A handler to stop flagged tasks
    /// </summary>
    public class StopFlaggedTasksHandler : SharedActionHandler
    {
        public string TaskFlag { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            ServiceRegistry.RequestService<TaskManager>().StopFlaggedTasks(TaskFlag);
            return Task.FromResult(true);
        }
    }
}
