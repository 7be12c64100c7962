/*
 * Computes a filter value from a generator and runs a named filter query on an entity with that
 * value, an extra condition, a sort order and a record cap. The JSON result is stored in the
 * context. A missing generator or a null generated value ends the action successfully without a
 * query.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessGetFilteredHandler : SharedActionHandler {
        #region Castle properties

        public String EntityName { get; set; }
        public String FilterName { get; set; }
        /// <summary>
        /// Produces the value handed to the named filter; the query is skipped entirely when this
        /// is unset or yields null.
        /// </summary>
        public IPropertyGenerator FilterValueGenerator { get; set; }
        public ICondition Condition { get; set; }
        public List<DynamicListSort> Sort { get; set; }
        public int MaxRecords { get; set; }
        public String ResultProperty { get; set; }

        public bool SuppressPropertyUpdateNotification { get; set; }

        #endregion

        protected override Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var db = ServiceRegistry.RequireService<IDatabase>();
            if(FilterValueGenerator == null)
                return Task.FromResult(true);
            var val = context.GetValue(FilterValueGenerator);
            if (val == null)
                return Task.FromResult(true);

            var result = db.GetFilteredJson(EntityName,
                FilterName, val, Condition, Sort, MaxRecords);
            // A null result leaves ResultProperty untouched, so an earlier value stays in place;
            // the notification flag is passed through to UpdateBag.
            if (result != null)
                context.UpdateBag(UpdateSource, ResultProperty, result,
                    SuppressPropertyUpdateNotification);
            
            return Task.FromResult(true);
        }
    }
}
