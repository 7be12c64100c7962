/*
 * Deletes all stored system messages through the configuration database and reports success.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public class DiagnosticsPurgeSystemMessagesHandler : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var cd = ServiceRegistry.RequestService<IConfigurationDatabase>();
            // Clears every app's messages, not only the current application's.
            cd.DeleteSystemMessages();
            
            return Task.FromResult(true);
        }
    }
}
