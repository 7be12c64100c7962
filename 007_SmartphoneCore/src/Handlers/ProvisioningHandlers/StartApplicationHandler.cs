/*
 * Starts the current application on top of the hosting form. It requires an IProcess, gets the
 * starting process config from the configuration manager, and pushes it. It halts when either is
 * missing; otherwise it returns Branch after the push is awaited.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    /// <summary>
    /// <see cref="DynamicFormActionHandler"/> that starts the current application by pushing its starting process onto the hosting form.
    /// </summary>
    public class StartApplicationHandler : DynamicFormActionHandler
    {
        /// <inheritdoc />
        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (!(context.CurrentProcess is IProcess process))
            {
                return new HandlerResult(HandlerResults.Halt);
            }

            var cm = ServiceRegistry.RequireService<IConfigurationManager>();

            var pc = cm.StartApplication();

            if (pc == null)
            {
                return new HandlerResult(HandlerResults.Halt);
            }

            // Pushing keeps the calling process below the new one, whereas
            // ReloadProvisioningHandler replaces it.
            await process.PushProcess(pc.ProcessConfigId);

            return new HandlerResult(HandlerResults.Branch);
        }
    }
}
