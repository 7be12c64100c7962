/*
 * Looks up a named shared handler in the current process configuration and runs it under this
 * handler's profiler run. The chain always continues, whatever that handler returns.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GeneralHandlers
{
    public class RunSharedHandler : DynamicFormActionHandler
    {
        public string HandlerName { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var sharedLogic = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            // A missing service, an unknown name, or a null entry all make this a no-op that still
            // returns Continue.
            if (null != sharedLogic && sharedLogic.CurrentProcess.Config.SharedFormHandlers.TryGetValue(HandlerName, out var handler) && null != handler)
            {
                // We allow, but don't make use of, return results (for now)
                handler.SetProfilerRun(ProfilerRun);
                await handler.CallHandler(action, context);
            }

            // The shared handler's result is dropped, so even a stop result from it does not halt
            // the current chain.
            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
