using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    /// <summary>
    /// This Handler stores a value found in Action Data JObject by property to a value in the property bag
    /// </summary>
    public class ActionDataSetPropertyHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }
        public string DataPropertyName { get; set; }

        public bool IsSubObject { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (action.Data != null)
            {
                if (action.Data is JToken json)
                {
                    object data = null;  // This allows distinction between a missing propery and a data when actually parsed
                    // By default the value is flattened to a string; IsSubObject keeps the raw
                    // token so nested objects and arrays survive.
                    if (IsSubObject == false)
                    {
                        data = json.Value<object>(DataPropertyName);                    
                        if (data != null)
                        {
                            data = data.ToString();
                        }
                    }
                    else
                    {
                        data = json.Value<JToken>(DataPropertyName);
                    }
                  
                    // A missing property still writes null, so any earlier value in the bag is
                    // cleared rather than kept.
                    context.UpdateBag(UpdateSource, PropertyName, data);
                }
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
