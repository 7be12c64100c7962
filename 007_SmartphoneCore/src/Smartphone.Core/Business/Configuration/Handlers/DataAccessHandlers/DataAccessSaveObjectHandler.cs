/*
 * Reads one JSON object from a context property and saves it through the database with the
 * configured persistence info and update logic. A missing database service or a value that is not
 * an object skips the save, and success is always reported.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessSaveObjectHandler : SharedActionHandler {
        #region Castle properties

        public string PropertyName { get; set; }
        public PersistenceInfo PersistenceInfo { get; set; }
        public UpdateLogic UpdateLogic { get; set; }

        #endregion

        protected override async Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            // An array or scalar in the property is dropped by the as-cast and treated like a
            // missing value.
            var obj = context.GetProperty(PropertyName, ContextSource,false) as JObject;
            if (obj != null) {
                var db = ServiceRegistry.RequestService<IDatabase>();
                if (db != null)
                    await db.SaveJson(PersistenceInfo, obj, false, UpdateLogic);
            }

            return true;
        }
    }
}
