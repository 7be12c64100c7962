/*
 * Sends the current application's stored system messages to the registered logging handler, one
 * Information entry per message, and always reports success.
 */
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public class SendSystemMessagesToSeq : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var cd = ServiceRegistry.RequestService<IConfigurationDatabase>();

            var cm = ServiceRegistry.RequestService<IConfigurationManager>();
            // Uses the same AppId match as the current-app reader; ToList runs the query once
            // before logging.
            var systemMessages = cd.GetSystemMessages().Where(sm => sm.Value<string>("AppId") == cm.CurrentApplication.Name).ToList();

            var logger = ServiceRegistry.RequestService<ILoggingHandler>();
            // Messages are still fetched when no logger is registered; they are simply not written
            // anywhere.
            if (null != logger)
            {
                foreach (var sm in systemMessages)
                {
                    // Named placeholders fill in order from the array: AppId, ProcessId, Message,
                    // then Timestamp read back as a DateTime.
                    logger.LogMessage(LoggingLevel.Information, "Provisioning Info: {app} {process} {message} at {timestamp}", new object[] { sm.Value<string>("AppId"), sm.Value<string>("ProcessId"), sm.Value<string>("Message"), sm.Value<System.DateTime>("Timestamp") });
                }
            }

            return Task.FromResult(true);
        }
    }
}
