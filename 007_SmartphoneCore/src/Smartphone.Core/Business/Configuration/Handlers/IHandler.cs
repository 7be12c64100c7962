/*
 * Base contract for handlers: diagnostics as text and as a JObject, a flag that keeps the handler
 * out of logging, and two optional evaluation context sources, ContextSource and UpdateSource,
 * each of which may be null.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    public interface IHandler : IProfileObject
    {
        string Diagnostics { get; }

        bool HideFromLogging { get; }

        JObject DiagnosticsObject { get; }

        EvaluationContextSource? ContextSource { get; set; }

        EvaluationContextSource? UpdateSource { get; set; }
    }
}
