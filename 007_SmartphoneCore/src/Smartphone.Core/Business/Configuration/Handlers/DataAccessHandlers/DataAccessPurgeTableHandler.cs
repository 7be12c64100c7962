/*
 * Deletes every record of the table described by PersistenceInfo and, when asked, clears the
 * stored last-modified marker for that entity. Both services are looked up as optional, and a
 * missing one just skips its step.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessPurgeTableHandler : SharedActionHandler {
        #region Castle properties

        public PersistenceInfo PersistenceInfo { get; set; }
        public bool ClearLastModifiedValue { get; set; }

        #endregion

        protected override async Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var db = ServiceRegistry.RequestService<IDatabase>();
            // Without a database service the delete is skipped, but the last-modified marker is
            // still cleared if ClearLastModifiedValue is set.
            if (db != null)
                await db.DeleteAll(PersistenceInfo);

            if (ClearLastModifiedValue) {
                var lastModifiedTracker =
                    ServiceRegistry.RequestService<ILastModifiedTracker>();
                if (lastModifiedTracker != null)
                    lastModifiedTracker.ClearLastModifiedId(
                        PersistenceInfo.EntityName);
            }

            return true;
        }
    }
}
