using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.RestClient;
using Serilog;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.SAL;
using Smartphone.Core.DAL;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    /// <summary>
    /// Clears the Attempted flag on every queued row so the upload loop, which stops once all rows
    /// are attempted, will retry them. NumAttempts is kept. The photo manager is not woken here.
    /// </summary>
    public class AmazonResetPhotoFailedStatesHandler : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var db = ServiceRegistry.RequestService<IDatabase>();
            var queuedPhotos = db.GetAllJson(AmazonPhotoManager.PhotoQueueTable.EntityName);

            foreach (var message in queuedPhotos)
            {
                message["Attempted"] = false;
            }

            db.SaveJson(AmazonPhotoManager.PhotoQueueTable, queuedPhotos);
            return Task.FromResult(true);
        }
    }
}
