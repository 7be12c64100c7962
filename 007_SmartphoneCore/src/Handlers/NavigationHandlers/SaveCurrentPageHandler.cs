using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    /// <summary>
    /// Designed to put into Process steps to ensure the current page is a point where
    /// if the app is closed and reopened we should be able to resume without problem.  
    /// Resume will look for 'Submitted' pages on page entry and set current page to
    /// 'Choose' page.  This avoids resume processing being slow over a large number of
    /// steps.
    /// </summary>
    public class SaveCurrentPageHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Without a current process or page this does nothing and still continues. Marking the
            // page Submitted lets resume start here.
            if (context.CurrentProcess?.CurrentPage != null)
                context.CurrentProcess.CurrentPage.Submitted = true;

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
