/*
 * Turns the incoming action into a new action of the configured type and identifier, with the same
 * data, and returns the current process's result for it.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Profiler;

namespace Smartphone.Core.Business.Configuration.Handlers.GeneralHandlers
{
    public class TranslateActionHandler : DynamicFormActionHandler
    {
        public ActionType ActionType { get; set; }

        public string Identifier { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Uses the profiler run for this handler instance, so the translated event is profiled
            // within it.
            var profilerRun = ServiceRegistry.RequestService<ProfilerManager>().GetRunForInstance(InstanceId);
            // Unlike the custom-action generator, data comes only from the incoming action, which
            // must not be null.
            return await context.CurrentProcess.ProcessEvent(new DynamicFormAction(ActionType) {Identifier = Identifier, Data = action.Data}, profilerRun);
        }

        /// <summary>
        /// Text showing the target type and the identifier, or nothing when there is no identifier.
        /// </summary>
        public override string Diagnostics => $"Translating to {ActionType} {Identifier ?? string.Empty}";
    }
}
