using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    /// <summary>
    /// Action handler that can block the user interface input for the current dynamic form (if applicable).
    /// </summary>
    public class BlockUIHandler : SharedActionHandler
    {
        /// <summary>
        /// Gets or sets the value that determines if the 'FormStateChanged' event should be raised after controlling the UI handlers ('buttons').
        /// </summary>
        public bool RaiseFormChangeEvent { get; set; }

        /// <summary>
        /// Handles blocking of the UI form input.
        /// </summary>
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Without a current IProcess the handler reports failure, which halts only through
            // HaltOnFail or SpecificResult.
            IProcess process = context.CurrentProcess as IProcess;
            if (process == null)
            {
                return Task.FromResult(false);
            }

            // Apply similar logic to any currently visible UI handlers
            IDynamicFormViewModelShared handler = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            // Passing true blocks the visible UI handlers. If no view model is registered this
            // step is skipped, and the form state can still change.
            handler?.ControlUIHandlers(true);

            // The form is set to Disabled only when RaiseFormChangeEvent is set.
            if (RaiseFormChangeEvent)
            {
                process.ChangeFormState(FormState.Disabled);
            }

            return Task.FromResult(true);
        }
    }
}
