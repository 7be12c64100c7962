using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    /// <summary>
    /// Returns the configured Result unchanged, so configuration can force a fixed result at this
    /// point in an action list.
    /// </summary>
    public class SpecifiedResultHandler : DynamicFormActionHandler
    {
        public HandlerResults Result { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            return Task.FromResult(new HandlerResult(Result));
        }
    }
}
