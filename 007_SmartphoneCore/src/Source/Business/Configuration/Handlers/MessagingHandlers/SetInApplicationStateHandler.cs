/*
 * Tells the TaskManager whether the user is currently in the application, using the configured
 * UserIsInApplication flag. It completes synchronously and reports success.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class SetInApplicationStateHandler : SharedActionHandler
    {
        public bool UserIsInApplication { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var taskManager = ServiceRegistry.RequireService<TaskManager>();
            if (taskManager != null)
                taskManager.SetIsInApplication(UserIsInApplication);

            return Task.FromResult(true);
        }
    }
}
