/*
 * Flips a boolean property on a JSON list entry.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Framework;
using JsonConvertExtensions = Smartphone.Core.Framework.JsonConvertExtensions;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    /// <summary>
    /// Handler which toggles a flag.
    /// </summary>
    public class ToggleFlagPropertyUpdater : IListPropertyUpdater
    {
        public string PropertyName { get; set; }
        public void UpdateProperty(JObject jo, EvaluationContext context, EvaluationContextSource? source)
        {
            // A property that is missing reads as false, so toggling it sets it to true.
            var val = jo.Value<bool>(PropertyName);
            jo[PropertyName] = !val;
        }
    }
}
