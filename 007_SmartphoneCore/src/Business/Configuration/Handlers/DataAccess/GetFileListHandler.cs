/*
 * Lists the files known to the storage provider and stores them in the bag under ResultProperty as
 * a JSON array of objects; it always reports success.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess
{
    public class GetFileListHandler : SharedActionHandler
    {
        public string ResultProperty { get; set; }
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var storageProvider = ServiceRegistry.RequestService<IStorageProvider>();
            if (storageProvider != null)
            {
                // Each provider entry is a pair, where Item1 becomes Name and Item2 becomes Path;
                // for example, ("a", "b") becomes {"Name":"a","Path":"b"}.
                JArray _formList = new JArray(storageProvider.GetFileList().Select(s => new JObject { { "Name", s.Item1 }, { "Path", s.Item2 } }).ToList());
                var result = _formList;
                context.UpdateBag(UpdateSource, ResultProperty, result);
            }
            return Task.FromResult(true);
        }
    }
}
