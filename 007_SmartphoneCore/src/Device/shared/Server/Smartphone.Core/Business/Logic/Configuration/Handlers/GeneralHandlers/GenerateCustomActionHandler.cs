/*
 * Starts a Custom action named CustomActionName on the current process, passing along data from
 * this handler's ActionInfo or, failing that, from the incoming action. It returns whatever result
 * that processing produces.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Profiler;

namespace Smartphone.Core.Business.Configuration.Handlers.GeneralHandlers
{
    public class GenerateCustomActionHandler : DynamicFormActionHandler
    {
        public string CustomActionName { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Fetch the data from the action
            var existingData = null != ActionInfo ? ActionInfo.Data : null;
            // ActionInfo data takes priority; the incoming action is only used when there is no
            // ActionInfo data and the action is not null.
            if (null == existingData && null != action)
            {
                existingData = action.Data;
            }

            // Looks up the profiler run tied to this handler instance, so the new event is
            // profiled as part of the same run.
            var profilerRun = ServiceRegistry.RequestService<ProfilerManager>().GetRunForInstance(InstanceId);
            return await context.CurrentProcess.ProcessEvent(new DynamicFormAction(ActionType.Custom) {Identifier = CustomActionName, Data = existingData}, profilerRun);
        }

        /// <summary>
        /// Text that names the custom action being started.
        /// </summary>
        public override string Diagnostics => $"Running custom action {CustomActionName}";
    }
}
