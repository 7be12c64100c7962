/*
 * Copies the configured DestinationResult onto the parent process's own DestinationResult. When
 * the context has no parent process, nothing is written, and the handler returns true in both
 * cases.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    public class SetParentResultHandler : ProcessActionHandler
    {
        public HandlerResults DestinationResult { get; set; }

        public override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            if (context.ParentProcess != null)
            {
                context.ParentProcess.DestinationResult = DestinationResult;
            }
            return Task.FromResult(true);
        }
    }
}
