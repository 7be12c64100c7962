/*
 * Persists a JSON array read from the context into the table described by PersistenceInfo, either
 * by bulk insert or by a regular save with the configured update logic. The array can be read from
 * the parent process instead of the running one.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessSaveListHandler : SharedActionHandler {
        #region Castle properties

        public String CollectionName { get; set; }
        public PersistenceInfo PersistenceInfo { get; set; }

        /// <summary>
        /// /if true the algorithm will retrieve the collection property in the parent process instead of the run time process
        /// </summary>
        public bool SourceCollectionFromParentProcess { get; set; }

        /// <summary>
        /// Selects BulkInsert over SaveJson; UpdateLogic only reaches the SaveJson path and bulk
        /// insert ignores it.
        /// </summary>
        public bool UseBulkInsert { get; set; }
        public UpdateLogic UpdateLogic { get; set; }

        #endregion

        protected override async Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var source = context.GetSourceForProcess(ContextSource,
                SourceCollectionFromParentProcess);
            var models =
                context.GetProperty(CollectionName, source, false) as
                    JArray;
            // A missing or non-array value skips persistence, and the action still reports
            // success.
            if (models != null) {
                var db = ServiceRegistry.RequestService<IDatabase>();
                if (UseBulkInsert)
                    await db.BulkInsert(PersistenceInfo, models);
                else
                    await db.SaveJson(PersistenceInfo, models, false, UpdateLogic);
            }

            return true;
        }
    }
}
