/*
 * Two form action handlers suspend or resume the TaskManager task named by the configured TaskId.
 * Each skips the call when no TaskManager is registered and returns Continue, so the action chain
 * proceeds whatever the outcome.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class SuspendTaskHandler : DynamicFormActionHandler
    {
        public string TaskId { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var taskManager = ServiceRegistry.RequestService<TaskManager>();
            // TaskId is used exactly as configured; it is not read from the evaluation context.
            if (taskManager != null)
                taskManager.SuspendTask(TaskId);

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }

    public class ResumeTaskHandler : DynamicFormActionHandler
    {
        public string TaskId { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var taskManager = ServiceRegistry.RequestService<TaskManager>();
            if (taskManager != null)
                taskManager.ResumeTask(TaskId);

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
