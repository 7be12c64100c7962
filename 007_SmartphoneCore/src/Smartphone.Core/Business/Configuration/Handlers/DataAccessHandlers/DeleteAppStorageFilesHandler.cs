/*
 * Deletes every file in app storage whose name starts with the app's unique file prefix, except
 * files whose names end in ".db3", and reports success.
 */
using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DeleteAppStorageFilesHandler : SharedActionHandler {
        protected override Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var store = ServiceRegistry.RequestService<IStorageProvider>();
            var filePrefix =
                IsolatedStorageHelpers.GetUniqueFileName(string.Empty, false);
            // The predicate runs per file name, and StartsWith and EndsWith here use
            // culture-sensitive, case-sensitive comparison, so a name ending in ".DB3" is deleted.
            store.DeleteFiles(
                s => s.StartsWith(filePrefix) && !s.EndsWith(".db3"));
            return Task.FromResult(true);
        }
    }
}
