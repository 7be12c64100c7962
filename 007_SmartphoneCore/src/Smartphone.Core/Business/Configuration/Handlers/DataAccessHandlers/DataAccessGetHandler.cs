/*
 * Reads an id from the context and loads the single record with that id, as described by
 * PersistenceInfo, into a result property. The id is looked for first in the source chosen for the
 * current item and then in the property bag.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessGetHandler : SharedActionHandler {
        public DataAccessGetHandler() {
            // Current-item lookup is the default; configuration can switch it off.
            UseCurrentItem = true;
        }

        #region Castle properties

        public PersistenceInfo PersistenceInfo { get; set; }
        /// <summary>
        /// Used as the name of the context property that carries the id, not as the id itself.
        /// </summary>
        public String IdPropertyValue { get; set; }
        public String ResultProperty { get; set; }
        public bool UseCurrentItem { get; set; }

        #endregion

        protected override Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var sourceForItem = context.GetSourceForItem(ContextSource,
                UseCurrentItem);
            var idProperty = context.GetProperty(IdPropertyValue, sourceForItem);
            // Fallback: a null from the item source triggers a second read from the property bag,
            // so an id there is still found.
            if (idProperty == null)
                idProperty =
                    context.GetProperty(IdPropertyValue,
                        EvaluationContextSource.PropertyBag);
            if (idProperty != null) {
                var db = ServiceRegistry.RequireService<IDatabase>();
                var entity = db.GetJson(PersistenceInfo, idProperty);
                // When no record has that id, ResultProperty keeps its earlier value.
                if (entity != null) {
                    context.UpdateBag(UpdateSource, ResultProperty, entity);
                }
            }

            return Task.FromResult(true);
        }
    }
}
