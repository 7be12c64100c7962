using Smartphone.Core.Framework;
using Smartphone.Core.DAL;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    /// <summary>
    /// Adds a photo file name to the upload queue and wakes the photo manager.
    /// </summary>
    public class AmazonEnqueuePhotoHandler : SharedActionHandler
    {
        public string PhotoFile { get; set; }
        public IPropertyGenerator FileNameGenerator { get; set; }
        public string GeneratedExtension { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var fileName = PhotoFile;

            // A generated name replaces PhotoFile only when the generator yields a non-null value.
            // With GeneratedExtension "jpg" and a value of "abc", the key becomes "abc.jpg".
            if (FileNameGenerator != null)
            {
                if (context.GetValue(FileNameGenerator, contextSource: ContextSource ?? EvaluationContextSource.Local) is object tmp)
                {
                    fileName = string.IsNullOrEmpty(GeneratedExtension)
                        ? tmp.ToString()
                        : string.Format("{0}.{1}", tmp, GeneratedExtension);
                }
            }

            var obj = new JObject
            {
                { AmazonPhotoManager.PhotoQueueTable.IdProperty, fileName }
            };

            // The row is saved before Notify, so the upload loop finds it on its next pass.
            var db = ServiceRegistry.RequestInstance<IDatabase>();
            await db.SaveJson(AmazonPhotoManager.PhotoQueueTable, obj);

            var photoManager = ServiceRegistry.RequestService<IPhotoManager>();
            if (photoManager == null)
            {
                photoManager = new AmazonPhotoManager();
                ServiceRegistry.RegisterService(photoManager);
            }
            
            photoManager.Notify();
            return true;
        }

    }
}
