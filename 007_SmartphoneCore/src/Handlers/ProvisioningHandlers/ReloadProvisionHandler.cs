/*
 * Restarts the current application in place. It needs the context's current process to be an
 * IProcess, asks the configuration manager to start the application, and swaps the running process
 * for the returned process config. It halts when there is no IProcess or nothing starts; otherwise
 * it continues.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    /// <summary>
    /// <see cref="DynamicFormActionHandler"/> that reloads the current application, replacing the current <see cref="IProcess"/> in the hosting form.
    /// </summary>
    public class ReloadProvisioningHandler : DynamicFormActionHandler
    {
        /// <inheritdoc />
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (!(context.CurrentProcess is IProcess process))
            {
                return Task.FromResult(new HandlerResult(HandlerResults.Halt));
            }

            var cm = ServiceRegistry.RequireService<IConfigurationManager>();

            var pc = cm.StartApplication();
            if (pc == null)
            {
                return Task.FromResult(new HandlerResult(HandlerResults.Halt));
            }

            // Replaces the process rather than pushing it, unlike StartApplicationHandler, so the
            // current process is not kept beneath the new one.
            process.ReplaceProcess(pc.ProcessConfigId);

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
