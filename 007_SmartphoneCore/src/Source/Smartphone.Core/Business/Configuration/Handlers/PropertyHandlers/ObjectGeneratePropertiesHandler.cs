/*
 * Fills properties of a JSON object from a list of named generators, changing the object in place.
 * The target is either the current token or the object held in PropertyName.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class ObjectGeneratePropertiesHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }
        
        public bool UseCurrentItem { get; set; }
        
        public List<Tuple<string, Handlers.MessagingHandlers.Helpers.IPropertyGenerator>> PropertyGenerators { get; set; }
        
        public override Task<HandlerResult> Handle(Actions.DynamicFormAction action, EvaluationContext context)
        {
            // ContextSource falls back to the property bag when it is unset. A value that is not a
            // JSON object leaves jo null, and the handler just continues.
            var jo = UseCurrentItem ? context.GetItem(EvaluationContextSource.CurrentToken) as JObject : context.GetProperty(PropertyName, ContextSource ?? EvaluationContextSource.PropertyBag) as JObject;
            if(jo != null && PropertyGenerators != null)
            {
                foreach(var prop in PropertyGenerators)
                {
                    // Each generator gets jo as its input to GetValue. A null result leaves the
                    // existing property untouched.
                    var value = context.GetValue(prop.Item2, jo);
                    if(value != null)
                    {
                        jo[prop.Item1] = JToken.FromObject(value);
                    }
                }
            }
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
