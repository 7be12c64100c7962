/*
 * Removes nested elements, listed in a context collection, from their parent records in an entity,
 * then saves or deletes each parent. Items with an IsNew field are skipped, the rest are grouped
 * by parent id, each parent is loaded, and for each item that passes the condition the element
 * with the same lookup value under the collection path is removed. When that element is alone in
 * its array and Parents is set, an upward walk through the named single-entry arrays removes the
 * outermost lone container, or deletes the whole record when that container is the root. After
 * each group the record is deleted if RemoveRecordOnEmptyCollection is set and the path now
 * selects nothing; otherwise it is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessRemoveSubItemsHandler
        : SharedActionHandler {
        #region Castle properties

        public String EntityName { get; set; }
        public String RemovingCollectionName { get; set; }
        public String IdPropertyName { get; set; }
        public String TimestampPropertyName { get; set; }
        public ICondition Condition { get; set; }
        public String CollectionPath { get; set; }
        public String LookupFieldName { get; set; }
        public bool RemoveRecordOnEmptyCollection { get; set; }
        /// <summary>
        /// Names of array properties the upward walk may climb through when a removed element was
        /// alone in its array.
        /// </summary>
        public List<string> Parents { get; set; }

        #endregion

        protected override async Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var collection =
                context.GetProperty(RemovingCollectionName, ContextSource,false)
                    as JArray;
            var db = ServiceRegistry.RequireService<IDatabase>();
            if (collection != null) {
                // Any IsNew value excludes an item, even false, because the boolean reads back as
                // the string "False"; only items without the field, or with null, are processed.
                foreach (var itemGroup in
                    collection.Where(l => l.Value<String>("IsNew") == null)
                                .GroupBy(l => l.Value<String>(IdPropertyName))
                    ) {
                    // The group key; items lacking the id field group under null and are skipped.
                    var id = itemGroup.First().Value<String>(IdPropertyName);
                    if (id != null) {
                        var entity = db.GetJson(
                            new PersistenceInfo {
                                EntityName = EntityName,
                                IdProperty = IdPropertyName
                            },
                            id);
                        if (entity != null) {
                            var containedProperties =
                                entity.SelectTokens(CollectionPath);
                            foreach (var item in itemGroup) {
                                if (Condition != null)
                                    if (!context.Evaluate(Condition, item))
                                        continue;


                                // Items whose lookup value matches no element are ignored.
                                var itemKey =
                                    item.Value<string>(LookupFieldName);
                                if (containedProperties != null) {
                                    var propertyToDelete =
                                        containedProperties.FirstOrDefault(
                                            t =>
                                                t.Value<string>(
                                                    LookupFieldName) ==
                                                itemKey);
                                    if (propertyToDelete != null) {
                                        // The walk applies only when the element is the sole entry
                                        // of an array and Parents is set; otherwise the element
                                        // alone is removed below.
                                        if (propertyToDelete.Parent is JArray && propertyToDelete.Parent.Count == 1 && Parents != null) { //if the collection of item to delete contains a single property
                                            // Array, then its JProperty, then the object holding
                                            // it: that object is the first removal candidate. In
                                            // {"Rooms":[{"Items":[x]}]} it is the room object.
                                            JContainer containedObject = ((JToken) propertyToDelete.Parent).Parent.Parent;
                                            JContainer nextToCheck = containedObject;
                                            bool cond = false;
                                            // Each pass moves up one level. An array whose
                                            // property is named in Parents stops the climb if it
                                            // has more entries, or else makes its owning object
                                            // the new candidate. The loop ends by break or when
                                            // the walk passes the root. With Parents ["Rooms"] and
                                            // one room, the candidate becomes the record root;
                                            // with two rooms only the room is removed.
                                            while (!cond && nextToCheck != null) {//check if containing object is embedded in parent arrays and if those have only one element. In that case must not be deleted but the collection emptied
                                                nextToCheck = ((JToken)nextToCheck).Parent;
                                                if (nextToCheck is JArray && ((JArray)nextToCheck).Parent is JProperty && Parents.Contains(((JProperty)((JArray)nextToCheck).Parent).Name)) {
                                                    if (((JArray)nextToCheck).Count > 1) {
                                                        break;
                                                    } else {
                                                        containedObject = ((JToken)nextToCheck).Parent.Parent;
                                                        nextToCheck = containedObject;
                                                    }
                                                }
                                            }

                                            // A candidate that still has a parent is cut out of
                                            // the record and the next item is processed, and the
                                            // record is saved after the group.
                                            if (((JToken)containedObject).Parent != null) {
                                                ((JToken)containedObject).Remove();
                                                continue;
                                            }
                                            // The candidate is the record root, for example when
                                            // the sole element sits in a top-level array, so the
                                            // whole record is deleted and the rest of the group,
                                            // including the save, is skipped.
                                            await
                                                db.DeleteJson(
                                                    new PersistenceInfo {
                                                        EntityName = EntityName,
                                                        IdProperty = IdPropertyName,
                                                        TimestampProperty = TimestampPropertyName
                                                    },
                                                    entity);
                                            goto nextGroup;
                                        }
                                        // Removes just the element, leaving its array in place,
                                        // possibly empty.
                                        propertyToDelete.Remove();
                                    }
                                }
                            }

                            // The path is evaluated again after the removals. A path selecting
                            // array elements finds nothing once they are all gone, but a path
                            // selecting the array itself still finds the empty array, so the
                            // record is saved.
                            if (RemoveRecordOnEmptyCollection && !entity.SelectTokens(CollectionPath).Any()) //collection is empty, remove entire record
                                await
                                    db.DeleteJson(
                                        new PersistenceInfo {
                                            EntityName = EntityName,
                                            IdProperty = IdPropertyName,
                                            TimestampProperty = TimestampPropertyName
                                        },
                                        entity);
                            else
                                await
                                    db.SaveJson(
                                        new PersistenceInfo {
                                            EntityName = EntityName,
                                            IdProperty = IdPropertyName,
                                            TimestampProperty = TimestampPropertyName
                                        },
                                        entity);
                        }
                    }
                    // Jump target after a whole-record delete, so that record is neither saved nor
                    // deleted again.
                    nextGroup: ;
                }
            }

            return true;
        }
    }
}
