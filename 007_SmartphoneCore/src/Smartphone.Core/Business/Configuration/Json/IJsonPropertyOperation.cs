/*
 * Reads a value, typed as object, from a JSON token using the context, and has a settable SubToken
 * string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Business.Configuration.Json
{
    public interface IJsonPropertyOperation
    {
        object GetProperty(JToken obj, EvaluationContext context);
        string SubToken { get; set; }
    }
}
