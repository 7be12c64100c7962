/*
 * Action handler that calls UnlockValue for PropertyName on the current process's property bag,
 * reversing LockValue, and always continues.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class UnlockPropertyBagValueHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }
        
        public override Task<HandlerResult> Handle(Actions.DynamicFormAction action, EvaluationContext context)
        {
            context.CurrentProcess.PropertyBag.UnlockValue(PropertyName);
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
