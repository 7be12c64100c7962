/*
 * Loads every record of an entity that passes a filter, then searches each record's nested
 * collection, picked by a JSON path, for the first element whose lookup field equals a value read
 * from the context. On a match, the validation conditions are evaluated with the record as current
 * item, and the first one that holds shows a message and ends the action with false. Otherwise the
 * configured property updates are written into the matched element and the record's id is copied
 * into it. The element is then stored in a result property or appended to a collection property.
 * When nothing matches and ad hoc creation is on, a new element marked IsNew is built instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    public class DataAccessFindSubItemHandler : SharedActionHandler {
        #region Castle properties

        public String EntityName { get; set; }
        public VectorTitle VectorTitle { get; set; }
        public String IdPropertyName { get; set; }
        public ICondition FilterCondition { get; set; }
        /// <summary>
        /// Each pair is a condition and the messages shown when it holds; list order matters
        /// because the first true condition ends the handler.
        /// </summary>
        public List<Tuple<ICondition, List<DynamicControlMessage>>> ValidationConditions { get; set; }
        /// <summary>
        /// Pairs of target field name and value generator; a generator that yields null leaves the
        /// field as it was instead of clearing it.
        /// </summary>
        public List<Tuple<String, IPropertyGenerator>> PropertyUpdates { get; set; }
        public String CollectionPath { get; set; }
        public String LookupFieldName { get; set; }
        public String PropertyName { get; set; }
        public String CollectionProperty { get; set; }
        public String ResultProperty { get; set; }
        public bool CreateAdHoc { get; set; }
        public bool DisableBackButton { get; set; }

        #endregion

        #region Implementation

        protected override Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var db = ServiceRegistry
                .RequireService<IDatabase>();
            // All filtered records are fetched before the lookup value is checked, with no sort, a
            // record cap of 0 and no current-record name passed.
            var entities = db.GetAllJson(EntityName, FilterCondition, null, 0,
                null, context);
            var lookupString = context.GetProperty(PropertyName, ContextSource,
                false);
            // With no lookup value the action reports success and writes nothing.
            if (lookupString == null)
                return Task.FromResult(true);

            JObject foundProperty = null;
            foreach (var entity in entities) {
                // The record becomes the current item so validation conditions and property
                // generators below can read its fields; the using scope disposes it on every exit,
                // including the early return and the break.
                using (context.WithCurrentItem(entity)) {
                    var collection = entity.SelectTokens(CollectionPath);
                    if (collection != null) {
                        // The element's lookup field is compared as a string with the lookup
                        // value's ToString; for example a lookup value of 42 matches an element
                        // whose field holds 42 or "42".
                        var currentProperty = collection.FirstOrDefault(t =>
                            t.Value<string>(LookupFieldName) ==
                            lookupString.ToString());
                        if (currentProperty != null) {
                            if (ValidationConditions != null) {
                                foreach (var valCondition in ValidationConditions) {
                                    // The first true condition aborts: no property updates are
                                    // applied and no result is written.
                                    if (context.Evaluate(valCondition.Item1)) {
                                        var notificationService =
                                            ServiceRegistry.RequestService
                                                <INotificationService>();
                                        if (notificationService != null) {
                                            // Profiling is paused only while the message is shown;
                                            // with no notification service registered the message
                                            // is skipped, but the action still fails.
                                            SetProfilerState(false);
                                            notificationService.ShowMessage(
                                                LocaleHelper.GetMessage(
                                                    valCondition.Item2), NotificationType.Ok, VectorTitle, DisableBackButton);
                                            SetProfilerState(true);
                                        }

                                        return Task.FromResult(false);
                                    }
                                }
                            }

                            if (PropertyUpdates != null) {
                                foreach (var propertyUpdate in PropertyUpdates) {
                                    var val =
                                        context.GetValue(
                                            propertyUpdate.Item2);
                                    if (val != null)
                                        currentProperty[propertyUpdate.Item1] =
                                            JToken.FromObject(val);
                                }
                            }

                            // The owning record's id is written into the element under the same
                            // property name; DataAccessRemoveSubItemsHandler groups items by this
                            // field to load their parent record. This changes the loaded JSON in
                            // place.
                            currentProperty[IdPropertyName] =
                                entity.Value<string>(IdPropertyName);
                            // The cast throws InvalidCastException if the path selected a
                            // non-object token, such as a plain string value.
                            foundProperty =
                                (JObject) currentProperty;
                            // Only the first matching element across all records is used;
                            // remaining records are not searched.
                            break;
                        }
                    }
                }
            }

            // The new element is made current before the updates run, so property generators can
            // already see its IsNew and lookup fields.
            if (foundProperty == null && CreateAdHoc) {
                foundProperty = new JObject();
                foundProperty.Add("IsNew", true);
                foundProperty.Add(LookupFieldName, lookupString.ToString());
                using (context.WithCurrentItem(foundProperty)) {
                    if (PropertyUpdates != null) {
                        foreach (var propertyUpdate in PropertyUpdates) {
                            var val =
                                context.GetValue(
                                    propertyUpdate.Item2);
                            if (val != null)
                                foundProperty[propertyUpdate.Item1] =
                                    JToken.FromObject(val);
                        }
                    }
                }
            }

            // ResultProperty takes precedence; CollectionProperty is used only when ResultProperty
            // is empty, and when both are empty the found element is dropped.
            if (foundProperty != null) {
                if (!String.IsNullOrEmpty(ResultProperty)) {
                    context.UpdateBag(UpdateSource, ResultProperty,
                        foundProperty);
                } else if (!String.IsNullOrEmpty(CollectionProperty)) {
                    var collection =
                        context.GetProperty(CollectionProperty, ContextSource,
                            false) as JArray;
                    // If the collection property is absent or not an array, a new array is stored
                    // first, and the change notification after the add announces it.
                    if (collection == null) {
                        collection = new JArray();
                        context.UpdateBag(UpdateSource, CollectionProperty,
                            collection);
                    }

                    // No duplicate check is made, so running the action twice for the same lookup
                    // value adds two entries.
                    collection.Add(foundProperty);
                    context.NotifyPropertyChange(UpdateSource,
                        CollectionProperty);
                }
            }

            return Task.FromResult(true);
        }

        #endregion
    }
}
