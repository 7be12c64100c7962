using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    /// <summary>
    /// Action handler that can change the form state for a <see cref="IProcessForm"/> on the current route.
    /// </summary>
    public class ChangeFormStateHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Gets or sets the new form state.
        /// </summary>
        public FormState DesiredState { get; set; }

        /// <summary>
        /// Handles changing the form state.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <param name="context">The evaluation context.</param>
        /// <returns>Halt if there is no current process, continue otherwise.</returns>
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // A current process that is not an IProcess also halts the chain, so no state change
            // happens.
            IProcess process = context.CurrentProcess as IProcess;
            if (process == null)
            {
                return Task.FromResult(new HandlerResult(HandlerResults.Halt));
            }

            // If DesiredState was never configured, the enum's default value is applied.
            process.ChangeFormState(DesiredState);

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
