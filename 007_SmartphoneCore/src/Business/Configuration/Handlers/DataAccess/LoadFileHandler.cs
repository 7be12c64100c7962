/*
 * Loads a file whose name comes from a property generator and writes the loaded content into the
 * bag under ResultProperty. It reads from the documents folder when UseDocumentsFolder is set, and
 * it always reports success.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess
{
    /// <summary>
    /// A file load handler
    /// </summary>
    public class LoadFileHandler : SharedActionHandler
    {
        public IPropertyGenerator FileNameGenerator { get; set; }

        public bool UseDocumentsFolder { get; set; }

        public string ResultProperty { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var filename = context.GetValue(FileNameGenerator, null);
            // A null name skips the load entirely. With no storage provider, the result is null,
            // and null is still written to ResultProperty.
            if (filename != null)
            {
                var filenameAsString = filename.ToString();
                var storageProvider = ServiceRegistry.RequestService<IStorageProvider>();
                var result = storageProvider?.LoadFile(filenameAsString, UseDocumentsFolder);
                context.UpdateBag(UpdateSource, ResultProperty, result);
            }
            return Task.FromResult(true);
        }
    }

}
