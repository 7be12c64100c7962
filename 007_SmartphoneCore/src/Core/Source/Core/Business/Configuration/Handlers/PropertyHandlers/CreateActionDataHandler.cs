/*
 * Sets the action's data from a bag property. A JObject is stored as is, and any other value is
 * stored as its ToString text. The same value is also passed to the context as action data.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class CreateActionDataHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {

            var data = context.GetProperty(PropertyName, ContextSource);
            if (data != null)
            {
                if (data is JObject)
                {
                    action.Data = data;
                }
                else
                {
                    action.Data = data.ToString();
                }

                // The as-cast gives null for values that are not tokens, such as a plain string. A
                // JArray, however, reaches the context as an array while action.Data holds its
                // text.
                context.SetActionData(data as JToken);
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
