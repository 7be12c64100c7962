using Smartphone.Core.Framework;
using Smartphone.Core.DAL;
using System.Threading.Tasks;
using System.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Amazon.S3;
using Amazon.Runtime;
using Amazon.S3.Model;
using Smartphone.Core.SAL;
using Amazon.SecurityToken;
using Amazon.SecurityToken.Model;
using PoisonIvy.Client;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    /// <summary>
    /// Copies every queued photo row into a bag property. When the queue is empty it removes that
    /// property instead, so no stale list remains.
    /// </summary>
    public class AmazonGetPhotoQueueHandler : SharedActionHandler
    {
        public string ResultProperty { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Without a ResultProperty the handler does nothing and still reports success.
            if(!string.IsNullOrEmpty(ResultProperty))
            {
                var db = ServiceRegistry.RequestService<IDatabase>();
                var queuedPhotos = db.GetAllJson(AmazonPhotoManager.PhotoQueueTable.EntityName);

                if (queuedPhotos.Any())
                {
                    context.UpdateBag(UpdateSource, ResultProperty, queuedPhotos);
                }
                else
                {
                    context.RemoveProperty(UpdateSource, ResultProperty);
                }
            }

            return Task.FromResult(true);
        }
    }
}
