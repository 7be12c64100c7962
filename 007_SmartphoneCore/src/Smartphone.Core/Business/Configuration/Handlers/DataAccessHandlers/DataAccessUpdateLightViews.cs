/*
 * Reads a JSON array from a context property and asks the database to refresh its lightweight
 * views for those objects under PersistenceInfo. The call is skipped without the array or the
 * database service, and the action always reports success.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessUpdateLightViews : SharedActionHandler {
        #region Castle properties

        public PersistenceInfo PersistenceInfo { get; set; }
        public String ListPropertyName { get; set; }

        /// <summary>
        /// Passed unchanged as the last argument of UpdateLightViews; nothing else in this handler
        /// reads it.
        /// </summary>
        public bool UpdateAllRecords { get; set; }

        #endregion

        protected override async Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var objs =
                context.GetProperty(ListPropertyName, ContextSource,false)
                    as JArray;
            if (objs != null) {
                var db = ServiceRegistry.RequestService<IDatabase>();
                if (db != null) {
                    await db.UpdateLightViews(PersistenceInfo,
                        objs, UpdateAllRecords);
                }
            }

            return true;
        }
    }
}
