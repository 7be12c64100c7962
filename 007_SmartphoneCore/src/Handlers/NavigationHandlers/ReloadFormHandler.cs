using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    /// <summary>
    /// Signals a form change on the current process. Halts when the context has no IProcess and
    /// otherwise continues.
    /// </summary>
    public class ReloadFormHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var process = context.CurrentProcess as IProcess;
            if (process == null) return Task.FromResult(new HandlerResult(HandlerResults.Halt));

            process.SignalFormChange();
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
