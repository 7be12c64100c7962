using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Framework;
using JsonConvertExtensions = Smartphone.Core.Framework.JsonConvertExtensions;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    /// <summary>
    /// Updates the currently edited data object by retrieving the 
    /// selected property on the selected data object.
    /// </summary>
    public class SelectedPropertyUpdater : IListPropertyUpdater
    {
        public string PropertyName { get; set; }
        public string Path { get; set; }
        public void UpdateProperty(JObject jo, EvaluationContext context, EvaluationContextSource? source)
        {
            // Path is resolved against jo itself. A path that matches nothing yields null, so the
            // property becomes JSON null instead of keeping its value.
            jo[PropertyName] = jo.SelectToken(Path);
        }
    }
}
