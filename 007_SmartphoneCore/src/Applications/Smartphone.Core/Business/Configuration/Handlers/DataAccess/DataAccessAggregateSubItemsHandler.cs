/*
 * Flattens a nested collection out of every stored record of one entity into a single array
 * written to the property bag. Records are read with ParentFilterCondition, and CollectionPath
 * selects child items inside each one. Optional filter pairs pick which children survive, and each
 * kept child can be stamped with its parent's id before it joins the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessAggregateSubItemsHandler : SharedActionHandler {
        public string EntityName { get; set; }
        public string IdPropertyName { get; set; }
        public string ParentIdPropertyName { get; set; }
        public ICondition ParentFilterCondition { get; set; }
        public List<Tuple<ICondition, ICondition>> ChildFilterConditions { get; set; }
        public string ResultProperty { get; set; }
        public string CollectionPath { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context) {
            JArray dataResults = ServiceRegistry.RequireService<IDatabase>().GetAllJson(EntityName, ParentFilterCondition, null, 0, null, context);
            JArray results = new JArray();

            foreach (JToken dataResult in dataResults) {
                foreach (JToken collectionResult in dataResult.SelectTokens(CollectionPath)) {
                    if (ChildFilterConditions != null) {
                        foreach (Tuple<ICondition, ICondition> filterPair in ChildFilterConditions) {
                            // Each pair tests the parent with Item1 and the child with Item2, and
                            // a null side counts as a match. The first pair that matches adds the
                            // child once and breaks; a child that no pair matches is dropped.
                            if (filterPair.Item1 != null && !context.Evaluate(filterPair.Item1, dataResult)) { continue; }
                            if (filterPair.Item2 != null && !context.Evaluate(filterPair.Item2, collectionResult)) { continue; }

                            // The child is modified in place and must be a JSON object or the cast
                            // throws. With IdPropertyName "Id" and ParentIdPropertyName "OrderId",
                            // a child gets OrderId set to the parent's Id; with no
                            // ParentIdPropertyName, the child's own Id is overwritten by the
                            // parent's.
                            if (!string.IsNullOrEmpty(IdPropertyName)) {
                                if (!string.IsNullOrEmpty(ParentIdPropertyName)) {
                                    ((JObject)collectionResult)[ParentIdPropertyName] = dataResult.Value<string>(IdPropertyName);
                                } else {
                                    ((JObject)collectionResult)[IdPropertyName] = dataResult.Value<string>(IdPropertyName);
                                }
                            }

                            results.Add(collectionResult);
                            break;
                        }
                    } else {
                        if (!string.IsNullOrEmpty(IdPropertyName)) {
                            if (!string.IsNullOrEmpty(ParentIdPropertyName)) {
                                ((JObject)collectionResult)[ParentIdPropertyName] = dataResult.Value<string>(IdPropertyName);
                            } else {
                                ((JObject)collectionResult)[IdPropertyName] = dataResult.Value<string>(IdPropertyName);
                            }
                        }

                        results.Add(collectionResult);
                    }
                }
            }

            // The array is written even when empty, so a run with no matches replaces any earlier
            // value.
            context.UpdateBag(UpdateSource, ResultProperty, results);

            return Task.FromResult(true);
        }

        public override string Diagnostics => $"Aggregating collection {CollectionPath} on table {EntityName} into {ResultProperty}";
    }
}
