/*
 * Runs a named chain of shared handlers from the current process configuration in order, stopping
 * at the first result that is not Continue.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GeneralHandlers
{
    public class RunSharedHandlerChain : DynamicFormActionHandler
    {
        public string HandlerName { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var sharedLogic = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            if (null != sharedLogic && sharedLogic.CurrentProcess.Config.SharedFormHandlerChains.TryGetValue(HandlerName, out var handler) && null != handler)
            {
                // Each sub-handler gets this handler's profiler run first, so the whole chain is
                // profiled together.
                foreach (var subHandler in handler)
                {
                    subHandler.SetProfilerRun(ProfilerRun);
                    var result = await subHandler.CallHandler(action, context);
                    // For example, with the chain [A, B, C], if B returns anything other than
                    // Continue, B's result is returned here and C never runs.
                    if (result.Result != HandlerResults.Continue)
                    {
                        return result;
                    }
                }
            }

            // Reached after a full chain, an empty chain, or a failed lookup.
            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
