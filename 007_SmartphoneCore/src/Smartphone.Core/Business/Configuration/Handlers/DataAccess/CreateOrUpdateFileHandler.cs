/*
 * Writes the string form of a context property to a public storage file after checking storage
 * permission, passing FileName, UseDocumentFolder and Append to the public storage provider.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class CreateOrUpdateFileHandler : SharedActionHandler {
        public string FileName { get; set; }
        public string PropertyName { get; set; }
        public bool UseDocumentFolder { get; set; }
        public bool Append { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context) {
            IPermissionProvider ipp = ServiceRegistry.RequestService<IPermissionProvider>();
            // The check runs only when a permission provider is registered; a refused permission
            // ends the handler with false before anything is read.
            if (ipp != null) {
                if (!await ipp.AssertPermission(PermissionCode.Storage, true)) { return false; }
            }

            var contents = context.GetProperty(PropertyName, ContextSource);

            // A missing property writes nothing and still reports success.
            if (contents != null) {
                IPublicStorageProvider storageProvider = ServiceRegistry.RequestService<IPublicStorageProvider>();

                storageProvider.CreateOrUpdateFile(FileName, contents.ToString(), UseDocumentFolder, Append);
            }

            return true;
        }
    }
}
