/*
 * Deletes from the table described by PersistenceInfo the records held in a JSON array read from a
 * context property. It does nothing when the database service or the array is missing, and it
 * always reports success.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessRemoveItemsHandler : SharedActionHandler {
        #region Castle properties

        public PersistenceInfo PersistenceInfo { get; set; }
        public String RemovingCollectionName { get; set; }

        #endregion

        protected override async Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var db = ServiceRegistry.RequestService<IDatabase>();
            if (db != null) {
                var collection =
                    context.GetProperty(RemovingCollectionName, ContextSource,false)
                        as JArray;
                if (collection != null) {
                    // The whole array is handed to DeleteList in one call; a non-array value in
                    // the property is treated as missing.
                    await db.DeleteList(PersistenceInfo, collection);
                }
            }

            return true;
        }
    }
}
