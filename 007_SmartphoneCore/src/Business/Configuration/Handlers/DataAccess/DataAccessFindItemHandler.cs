/*
 * Queries one entity with a filter and optional sort and stores the match in the property bag, or
 * removes the property when nothing matches. The outcome is kept for Diagnostics.
 */
using Smartphone.Core.Framework;
using Smartphone.Core.DAL;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Controls;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessFindItemHandler : SharedActionHandler {
        public string EntityName { get; set; }
        public ICondition FilterCondition { get; set; }
        public string ResultProperty { get; set; }
        public bool EnforceSingleItem { get; set; }
        public List<DynamicListSort> SortFields { get; set; }
        public string CurrentRecordPropertyName { get; set; }

        /// <summary>
        /// Set on each run and read only by Diagnostics, so it reflects the most recent query.
        /// </summary>
        private bool _found;

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context) {
            JArray results = ServiceRegistry.RequireService<IDatabase>().GetAllJson(EntityName, FilterCondition, SortFields, EnforceSingleItem ? 1 : 0, CurrentRecordPropertyName, context);

            if (results.Any()) {
                _found = true;
                // A single row is stored unwrapped as an object and several as the array, so one
                // match yields the object even when EnforceSingleItem is off.
                context.UpdateBag(UpdateSource, ResultProperty, results.Count == 1 ? results.First() : results);
            } else {
                _found = false;
                context.RemoveProperty(UpdateSource, ResultProperty);
            }

            return Task.FromResult(true);
        }

        public override string Diagnostics => $"Checking {EntityName} for item matching {FilterCondition} - {(_found ? "found" : "not found")}";
    }
}
