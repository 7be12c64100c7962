using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    /// <summary>
    /// Handler which simply breaks an ongoing handler chain.
    /// </summary>
    public class ExitProcessHandlerChain : ProcessActionHandler
    {
        public override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            // Returning false stops the remaining handlers. This handler changes no state.
            return Task.FromResult(false);
        }
    }
}
