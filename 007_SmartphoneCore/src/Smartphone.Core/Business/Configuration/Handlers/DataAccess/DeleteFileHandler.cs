/*
 * Deletes a file whose name comes from a property generator, optionally in the documents folder,
 * and always reports success.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess
{
    /// <summary>
    /// A file deletion handler
    /// </summary>
    public class DeleteFileHandler : SharedActionHandler
    {
        public IPropertyGenerator FileNameGenerator { get; set; }

        public bool UseDocumentsFolder { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var filename = context.GetValue(FileNameGenerator, null);
            // A null name or a missing storage provider means nothing is deleted; any other value
            // is converted to text with ToString first.
            if (filename != null)
            {
                var filenameAsString = filename.ToString();
                var storageProvider = ServiceRegistry.RequestService<IStorageProvider>();
                storageProvider?.DeleteFile(filenameAsString, UseDocumentsFolder);
            }
            return Task.FromResult(true);
        }
    }

}
