/*
 * Per-handler diagnostics. It registers an IHandler and records its HandlerResults, then reads
 * info text, the current handler or a JObject for that instance.
 */
using Smartphone.Core.Business.Configuration.Handlers;

namespace Smartphone.Core.Framework.Logging
{
    public interface IDiagnosticsManager
    {
        void RegisterHandler(IHandler handler);
        void SetResult(IHandler instance, HandlerResults hr);
        string GetDiagnosticInfo(IHandler instance);
        string CurrentHandler(IHandler instance);
        Newtonsoft.Json.Linq.JObject Diagnostics(IHandler instance);
    }
}
