/*
 * Upserts incoming child items into the sub-collections of their stored parent records and saves
 * the touched parents. Items from the context collection are grouped by their parent id, and each
 * group's parent is loaded. Children are matched to existing entries by SubItemKey, and optional
 * property updates are applied before all parents are saved in one SaveJson call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessCommitSubItemsHandler : SharedActionHandler {
        public string CollectionName { get; set; }
        public string ParentIdPropertyName { get; set; }
        public PersistenceInfo PersistenceInfo { get; set; }
        public string SubCollectionProperty { get; set; }
        public string SubCollectionName { get; set; }
        public string SubItemKey { get; set; }
        public ICondition SetCondition { get; set; }
        public List<Tuple<string, MessagingHandlers.Helpers.IPropertyGenerator>> UpdateOperations { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context) {
            JArray collection = context.GetProperty(CollectionName, ContextSource) as JArray;
            JArray results = new JArray();

            IDatabase db = ServiceRegistry.RequireService<IDatabase>();

            if (collection != null) {
                // Grouping means each parent is loaded and rewritten once, however many of its
                // children arrive; a group whose parent record isn't found is skipped.
                foreach (IGrouping<string, JToken> grouping in collection.GroupBy(l => l.Value<string>(ParentIdPropertyName))) {
                    string groupKey = grouping.First().Value<string>(ParentIdPropertyName);
                    JObject parentResult = db.GetJson(new PersistenceInfo { EntityName = PersistenceInfo.EntityName, IdProperty = PersistenceInfo.IdProperty }, groupKey);
                    if (parentResult != null) {
                        List<JToken> parentCollection = parentResult.SelectTokens(SubCollectionProperty).ToList();
                        if (parentCollection != null) {
                            bool wasAdded = false;
                            foreach (JToken newItem in grouping) {
                                //Support Upsert
                                JToken existingItem = parentCollection.FirstOrDefault(s => s.Value<string>(SubItemKey) == newItem.Value<string>(SubItemKey));
                                if (existingItem != null) {
                                    existingItem.Replace(newItem);

                                    //Have to ensure that we do it in the actual list too, because dealing with deep collections in JSON.net is rPITA
                                    int index = parentCollection.IndexOf(existingItem);
                                    parentCollection[index] = newItem;
                                } else {
                                    parentCollection.Add(newItem);
                                    wasAdded = true;
                                }
                            }

                            //Only need to set the property if something actually got added, cause everything else is a reference!
                            if (wasAdded) {
                                // Without SubCollectionName, the property name comes from the path
                                // by trimming those characters off both ends; for example,
                                // "$.Lines[*]" becomes "Lines".
                                string collectionName = SubCollectionName ?? SubCollectionProperty.TrimStart("$.".ToCharArray()).TrimEnd("[*]".ToCharArray());
                                parentResult[collectionName] = new JArray(parentCollection);
                            }

                            // The parent joins the results before the update step, and since it is
                            // the same object, the later property writes still reach the saved
                            // record. A failed SetCondition skips only those writes, not the save.
                            results.Add(parentResult);

                            if (UpdateOperations != null) {
                                if (SetCondition != null) {
                                    if (!context.Evaluate(SetCondition, parentResult)) { continue; }
                                }

                                foreach (Tuple<string, MessagingHandlers.Helpers.IPropertyGenerator> updateItem in UpdateOperations) {
                                    // Each generator's value is evaluated against the context and
                                    // converted with JToken.FromObject before it overwrites the
                                    // named property.
                                    parentResult[updateItem.Item1] = JToken.FromObject(context.GetValue(updateItem.Item2));
                                }
                            }
                        }
                    }
                }
            }

            // Runs even when the collection is missing, saving an empty result list under the full
            // PersistenceInfo.
            await db.SaveJson(PersistenceInfo, results);

            return true;
        }

        public override string Diagnostics => $"Committing subitems from {CollectionName} into {PersistenceInfo.EntityName} ({SubCollectionProperty})";
    }
}
