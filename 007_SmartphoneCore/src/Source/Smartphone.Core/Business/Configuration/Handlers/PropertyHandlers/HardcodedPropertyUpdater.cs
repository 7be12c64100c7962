/*
 * List property updater that sets PropertyName on a JSON object to a fixed configured Value,
 * ignoring the context and the source.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class HardcodedPropertyUpdater : IListPropertyUpdater
    {
        public string PropertyName { get; set; }
        public object Value { get; set; }
        
        public void UpdateProperty(JObject jo, EvaluationContext context, EvaluationContextSource? source)
        {
            // Value is serialised with JToken.FromObject on every call, so each object receives
            // its own new token.
            jo[PropertyName] = JToken.FromObject(Value);
        }
    }
}
