/*
 * Clears the profiler's collected results whenever this form action runs, then lets the action
 * chain continue.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Profiler;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public class ClearProfilingHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var tracker = ServiceRegistry.RequestService<ProfilerManager>();
            // When no ProfilerManager is registered the null-conditional call skips clearing, and
            // the handler still returns Continue.
            tracker?.ClearResults();

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
