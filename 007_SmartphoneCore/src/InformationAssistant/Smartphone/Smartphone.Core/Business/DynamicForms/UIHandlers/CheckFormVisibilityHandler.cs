using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers

{
    /// <summary>
    /// Action handler that can check the form for visibility context evaluation and update
    /// control state as appropriate.
    /// </summary>
    public class CheckFormVisibilityHandler : SharedActionHandler
    {
        /// <summary>
        /// Handles checking of visibility constraints.
        /// </summary>
        /// <param name="context">The evaluation context.</param>
        /// <returns>Always true.</returns>
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            IDynamicFormViewModelShared handler = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            // If the view model or its ValueManager is missing, the check is skipped and success
            // is still reported.
            handler?.ValueManager?.CheckVisibility();
            return Task.FromResult(true);
        }
    }
}
