/*
 * When the action's data is a JSON object, passes it to UpdateRow for the collection named
 * CollectionPropertyName in the current property bag. Other data is ignored. The handler always
 * continues.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class NotifyRowChangeHandler : DynamicFormActionHandler
    {
        public string CollectionPropertyName { get; set; }
        
        public override Task<HandlerResult> Handle(Actions.DynamicFormAction action, EvaluationContext context)
        {
            var jo = action.Data as JObject;
            if(jo != null)
            {
                context.CurrentProcess.PropertyBag.UpdateRow(CollectionPropertyName, jo);
            }
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
