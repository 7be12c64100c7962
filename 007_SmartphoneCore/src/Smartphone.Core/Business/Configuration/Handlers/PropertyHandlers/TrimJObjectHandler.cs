/*
 * Replaces a JSON object property with the result of JsonConvertExtensions.RemoveEmptyChildren. It
 * reads the object from the context source and writes the result under the same name to the update
 * source; a value that is not a JObject is left alone, and the handler always returns true.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Framework;
using JsonConvertExtensions = Smartphone.Core.Framework.JsonConvertExtensions;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    /// <summary>
    /// Handler that removes empty children from a data object. 
    /// </summary>
    public class TrimJObjectHandler : SharedActionHandler
    {
        public string PropertyName { get; set; }
        
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            if (context.GetProperty(PropertyName, ContextSource, false) is JObject jo)
            {
                var result = JsonConvertExtensions.RemoveEmptyChildren(jo);
                context.UpdateBag(UpdateSource, PropertyName, result, false, false);
            }
            return Task.FromResult(true);
        }
    }
}
