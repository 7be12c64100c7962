/*
 * Writes a JSON value to a per-application storage file. SaveActionData chooses whether that value
 * is the whole action data or the single property named by PropertyName, read from ContextSource.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess
{
    public class SaveIsolatedStorageHandler : SharedActionHandler
    {
        public bool CommonFile { get; set; }

        public string PropertyName { get; set; }

        public string StorageFileName { get; set; }

        public bool SaveActionData { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var obj = SaveActionData ? context.GetItem(EvaluationContextSource.ActionData) as Newtonsoft.Json.Linq.JToken : context.GetProperty(PropertyName, ContextSource) as Newtonsoft.Json.Linq.JToken;
            // Values that are null or not JSON tokens are skipped, and the file is left unchanged.
            // Otherwise the token's ToString text is what gets written.
            if (obj != null)
            {
                ServiceRegistry.RequireService<IStorageProvider>().SaveFile(StorageFileName.GetUniqueFileName(CommonFile), obj.ToString());
            }
            return Task.FromResult(true);
        }

        public override string Diagnostics => $"Saving isolated storage file {StorageFileName}";
    }
}
