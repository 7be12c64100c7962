/*
 * Wipes local state by dropping the database and resetting the comms queue manager. Each service
 * is looked up with RequestService and skipped when absent, and the action always continues to the
 * next step.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessDeleteDatabaseHandler : DynamicFormActionHandler {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context) {
            IDatabase db = ServiceRegistry.RequestService<IDatabase>();

            if (db != null) {
               db.DropDatabase();
            }

            CommsQueueManager cqm = ServiceRegistry.RequestService<CommsQueueManager>();

            if (cqm != null) {
                cqm.Reset();
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
