/*
 * Loads records of an entity through the database's lightweight query, filtered, sorted and
 * capped, and stores the JSON array in a result property. The entity name can come from a context
 * property instead of the fixed setting, and records can be wrapped under a "Json" key. The
 * retrieved count feeds the diagnostics text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessGetLightHandler : SharedActionHandler {
        #region Castle properties

        public String EntityName { get; set; }

        public String EntityNameProperty { get; set; }
        //Used if the entity name is stored in a property. Overrides the value in EntityName
        public ICondition Condition { get; set; }
        public List<DynamicListSort> Sort { get; set; }
        public int MaxRecords { get; set; }
        public String ResultProperty { get; set; }

        /// <summary>
        /// When true, each record r becomes {"Json": r}, so two records give an array of two
        /// wrapper objects.
        /// </summary>
        public bool WrapReturnedEntities {
            get; set;
        }

        public String CurrentRecordPropertyName { get; set; }

        public bool SuppressPropertyUpdateNotification { get; set; }

        #endregion

        /// <summary>
        /// Updated only when the query returns an array, and read by Diagnostics; a null result
        /// leaves the previous count in place.
        /// </summary>
        private int _retrievedItemCount;

        protected override Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var db = ServiceRegistry.RequireService<IDatabase>();
            var entityName = EntityName;
            // ToString on the property value means a missing property throws
            // NullReferenceException rather than falling back to EntityName.
            if (!String.IsNullOrEmpty(EntityNameProperty))
                entityName = context
                    .GetProperty(EntityNameProperty, ContextSource, false)
                    .ToString();

            // Unlike the full query in DataAccessGetAllHandler, this call is not given the
            // evaluation context.
            var result = db.GetLightJson(entityName,
                Condition, Sort, MaxRecords, CurrentRecordPropertyName);
            if (result != null) {
                if (WrapReturnedEntities) {
                    result =
                        new JArray(
                            result.Select(r =>
                                new JObject {
                                    {
                                        "Json", r
                                    }
                                }));
                }
				
                _retrievedItemCount = result.Count;
                // Reached only for a non-null result; otherwise ResultProperty keeps its earlier
                // value.
                context.UpdateBag(UpdateSource, ResultProperty, result,
                    SuppressPropertyUpdateNotification);
            }

            return Task.FromResult(true);
        }

        public override string Diagnostics {
            get {
                // Reports EntityName even when the queried name came from EntityNameProperty.
                return string.Format("Retrieving {2} lightweight items from {0} into {1}",
                    EntityName, ResultProperty, _retrievedItemCount);
            }
        }
    }
}
