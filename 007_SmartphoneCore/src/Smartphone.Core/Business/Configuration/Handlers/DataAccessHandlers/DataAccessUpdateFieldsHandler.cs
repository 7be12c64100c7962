/*
 * Reads a JSON array from a context property and passes it with PersistenceInfo and UpdateLogic to
 * the database's field-update routine. The call is skipped when either the array or the database
 * service is missing, and success is always reported.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessUpdateFieldsHandler : SharedActionHandler {
        #region Castle properties

        public PersistenceInfo PersistenceInfo { get; set; }
        public String ListPropertyName { get; set; }
        public UpdateLogic UpdateLogic { get; set; }

        #endregion

        protected override async Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var objs =
                context.GetProperty(ListPropertyName, ContextSource,false)
                    as JArray;
            var db = ServiceRegistry.RequestService<IDatabase>();
            // Both checks must pass; a non-array property value counts as missing.
            if (objs != null && db != null) {
                await db.UpdateFields(PersistenceInfo, objs, UpdateLogic);
            }

            return true;
        }
    }
}
