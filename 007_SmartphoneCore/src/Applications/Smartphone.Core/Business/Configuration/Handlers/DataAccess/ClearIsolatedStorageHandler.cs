/*
 * Deletes one file from isolated storage when the action runs, after resolving StorageFileName
 * together with the CommonFile flag through IsolatedStorageHelpers.GetUniqueFileName. The handler
 * reports success regardless of the outcome, and Diagnostics names the file being cleared.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class ClearIsolatedStorageHandler : SharedActionHandler {

        public bool CommonFile { get; set; }
        public string StorageFileName { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context) {
            IStorageProvider sp = ServiceRegistry.RequireService<IStorageProvider>();
            sp.DeleteFile(IsolatedStorageHelpers.GetUniqueFileName(StorageFileName, CommonFile), false, true);


            return Task.FromResult(true);
        }

        public override string Diagnostics => $"Clearing file {StorageFileName} from isolated storage";
    }
}
