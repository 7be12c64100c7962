/*
 * Action handler that asks the current process's property bag to raise a change notification for
 * PropertyToNotify. It always returns Continue.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class NotifyPropertyChangeHandler : DynamicFormActionHandler
    {
        public string PropertyToNotify { get; set; }
        
        public override Task<HandlerResult> Handle(Actions.DynamicFormAction action, EvaluationContext context)
        {
            context.CurrentProcess.PropertyBag.NotifyPropertyChange(PropertyToNotify);
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
