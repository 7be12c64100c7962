/*
 * Shared and process action handlers that edit JSON data in the evaluation context and the
 * database. Two list handlers read a JArray property, either add an item or replace the one with
 * the same key, and write the array back. They switch to async property access when the handler or
 * the configuration asks for it. The other handlers set a property under an optional condition,
 * copy named context values into fields of a stored record or of an element in one of its
 * sub-collections before saving, and load survey questions as an array of page objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Util;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
#pragma warning disable CS0618 // Type or member is obsolete
    /// <summary>
    /// Appends the JSON object held in AddPropertyName to the array in CollectionProperty.
    /// </summary>
    public class AddObjectToListHandler : SharedActionHandler
    {
        public string CollectionProperty { get; set; }
        public string AddPropertyName { get; set; }
        public bool Async { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            // Async mode is on when either this handler's flag or the configuration's
            // UseAsyncHandlers is set. It changes how the list is read and written, but the new
            // item itself is always read synchronously.
            bool async = Async || configurationManager.UseAsyncHandlers;

            JArray list;

            if (async)
            {
                list = await context.GetPropertyAsync(CollectionProperty, ContextSource) as JArray;
            }
            else
            {
                list = context.GetProperty(CollectionProperty, ContextSource) as JArray;
            }

            // A missing or non-array collection is treated as empty, so the write below replaces
            // it with a one-element array.
            if (list == null)
                list = new JArray();

            JObject newItem = context.GetProperty(AddPropertyName, ContextSource) as JObject;
            // When the item is missing or is not a JSON object, nothing is written.
            if (newItem != null)
            {
                list.Add(newItem);

                if (async)
                {
                    context.UpdatePropertyAsync(UpdateSource, CollectionProperty, list, PropertyBag.PropertyBagUpdateType.Force);
                }
                else
                {
                    context.UpdateBag(UpdateSource, CollectionProperty, list, false, true);
                }
                
            }

            return true;
        }
    }

    /// <summary>
    /// Puts the object from AddPropertyName into the collection. Any element whose
    /// PrimaryKeyProperty has the same string form is replaced in the same position. For example,
    /// with [{Id:1},{Id:2}] and a new {Id:2}, the old element at index 1 is removed and the new one
    /// is inserted at index 1, while a new {Id:3} would be appended.
    /// </summary>
    public class AddOrUpdateObjectInListHandler : SharedActionHandler
    {
        public string CollectionProperty { get; set; }
        public string PrimaryKeyProperty { get; set; }
        public string AddPropertyName { get; set; }
        public bool Async { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            bool async = Async || configurationManager.UseAsyncHandlers;

            JArray list;

            if(async)
            {
                list = await context.GetPropertyAsync(CollectionProperty, ContextSource) as JArray;
            }
            else
            {
                list = context.GetProperty(CollectionProperty, ContextSource) as JArray;
            }

            if (list == null)
                list = new JArray();

            JObject newItem = context.GetProperty(AddPropertyName, ContextSource) as JObject;
            if (newItem != null)
            {
                try
                {
                    // Keys are compared as strings, so 2 and "2" match. A new item or list element
                    // without the key property throws here or in the search, and the catch leaves
                    // the list as it was.
                    string pk = newItem[PrimaryKeyProperty].ToString();

                    var existing = list.FirstOrDefault(c => c[PrimaryKeyProperty].ToString() == pk);
                    if (existing != null)
                    {
                        int existIndex = list.IndexOf(existing);
                        list.RemoveAt(existIndex);

                        list.Insert(existIndex, newItem);
                    }
                    else
                    {
                        list.Add(newItem);
                    }

                    context.UpdateBag(UpdateSource, CollectionProperty, list, false, true);
                }
                catch (Exception)
                {
                    // Eat error, we just won't have done anything
                }
            }

            // Runs whether or not an item was added, so the collection is written back on every
            // call, as an empty array when it was missing.
            if (async)
            {
                context.UpdatePropertyAsync(UpdateSource, CollectionProperty, list, PropertyBag.PropertyBagUpdateType.Force);
            }
            else
            {
                context.UpdateBag(UpdateSource, CollectionProperty, list, false, true);
            }

            return true;
        }
    }

    /// <summary>
    /// Sets PropertyName to the Value string, which may be null, when there is no Condition or the
    /// condition evaluates true. It always returns true.
    /// </summary>
    public class UpdatePropertyProcessHandler : ProcessActionHandler
    {
        public ICondition? Condition { get; set; }
        public string PropertyName { get; set; }
        public string? Value { get; set; }

        public override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            if (Condition == null || context.Evaluate(Condition, null, ContextSource))
            {
                context.UpdateBag(UpdateSource, PropertyName, Value);
            }

            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// Loads the record whose key is the context value named by PrimaryKey, copies each field
    /// listed in Fields from the same-named context property, and saves the record. A null context
    /// value is written as null. If there is no database or no record, nothing is saved.
    /// </summary>
    public class UpdateSpecificFieldsOnRecordHandler : SharedActionHandler
    {
        public PersistenceInfo PersistenceInfo { get; set; }

        public string PrimaryKey { get; set; }
        public List<string> Fields { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var db = ServiceRegistry.RequestService<IDatabase>();

            if (db != null)
            {
                JObject record = db.GetJson(PersistenceInfo, context.GetProperty(PrimaryKey, ContextSource));
                if (record != null)
                {
                    foreach (string f in Fields)
                    {
                        object fValue = context.GetProperty(f, ContextSource);
                        record[f] = fValue != null ? JToken.FromObject(fValue) : null;
                    }

                    await db.SaveJson(PersistenceInfo, record);
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Works like the record handler, but writes the fields into one element of the parent record's
    /// CollectionProperty array, found by SubCollectionPrimaryKeyFieldName, and then saves the
    /// whole parent record. Nothing is saved when the parent record, the array, the key or the
    /// element is missing.
    /// </summary>
    public class UpdateSpecificFieldsOnSubRecordHandler : SharedActionHandler
    {
        public PersistenceInfo PersistenceInfo { get; set; }

        public string ParentPrimaryKey { get; set; }
        public string CollectionProperty { get; set; }
        public string SubCollectionPrimaryKeyFieldName { get; set; }
        public string SubCollectionPrimaryKey { get; set; }
        public List<string> Fields { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var db = ServiceRegistry.RequestService<IDatabase>();

            if (db != null)
            {
                JObject record = db.GetJson(PersistenceInfo, context.GetProperty(ParentPrimaryKey, ContextSource));
                if (record != null)
                {
                    JArray subCollection = record[CollectionProperty] as JArray;
                    if (subCollection != null)
                    {
                        object subkey = context.GetProperty(SubCollectionPrimaryKey, ContextSource);

                        if (subkey != null)
                        {
                            string stringKey = subkey.ToString();

                            // Both sides compare as strings, so a numeric key 5 in the element
                            // matches a context value of "5".
                            JToken subToken = subCollection.FirstOrDefault(s => s.Value<string>(SubCollectionPrimaryKeyFieldName) == stringKey);

                            if (subToken != null)
                            {
                                foreach (string f in Fields)
                                {
                                    object fValue = context.GetProperty(f, ContextSource);
                                    subToken[f] = fValue != null ? JToken.FromObject(fValue) : null;
                                }

                                await db.SaveJson(PersistenceInfo, record);
                            }
                        }
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Loads questions for a survey, keeps only the most recently modified survey among those
    /// found, and groups its questions into pages ordered by QuestionOrder. The pages are stored in
    /// ResultProperty.
    /// </summary>
    public class LoadSurveyQuestionsHandler : SharedActionHandler
    {
        public int SurveyId { get; set; }
        public string SurveyName { get; set; }
        public MessagingHandlers.Helpers.IPropertyGenerator? NamePropertyGenerator { get; set; }
        public string ResultProperty { get; set; }
        public bool UseChildProcess { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            IDatabase database = ServiceRegistry.RequireService<IDatabase>();
            JArray? questions = null;

            // A row matches when SurveyId equals the configured id or SurveyName starts with the
            // name. The name comes from the generator when one is set and from SurveyName
            // otherwise. Results are sorted numerically on PageId.
            if (NamePropertyGenerator != null)
            {
                object name = context.GetValue(NamePropertyGenerator);
                // A null generated name leaves questions null, so the handler returns without
                // writing a result.
                if (name != null)
                {
                    questions = database.GetAllJson("SurveyQuestions", new ConditionGroup()
                    {
                        AppendType = ConditionAppendType.Or,
                        Conditions = new List<ICondition>()
                        {
                            new Business.Configuration.Conditions.EqualityCondition()
                            {
                                PropertyName = "SurveyId",
                                ComparisonValue = SurveyId.ToString()
                            },
                            new Business.Configuration.Conditions.StartsWithCondition()
                            {
                                PropertyName = "SurveyName",
                                ComparisonValue = name.ToString()
                            }
                        }
                    }, new List<Controls.DynamicListSort>(new[] { new Controls.DynamicListSort("PageId", true, Controls.SortFieldType.Numeric) }));
                }
            }
            else
            {
                questions = database.GetAllJson("SurveyQuestions", new ConditionGroup()
                {
                    AppendType = ConditionAppendType.Or,
                    Conditions = new List<ICondition>()
                    {
                        new Business.Configuration.Conditions.EqualityCondition()
                        {
                            PropertyName = "SurveyId",
                            ComparisonValue = SurveyId.ToString()
                        },
                        new Business.Configuration.Conditions.StartsWithCondition()
                        {
                            PropertyName = "SurveyName",
                            ComparisonValue = SurveyName
                        }
                    }
                }, new List<Controls.DynamicListSort>(new[] { new Controls.DynamicListSort("PageId", true, Controls.SortFieldType.Numeric) }));
            }

            // When no questions match, ResultProperty is left unchanged.
            if (questions == null || !questions.Any())
                return Task.FromResult(true);

            // Picks one survey version: rows are grouped by SurveyId, and the group whose first
            // row has the latest LastModifiedDateTime wins. For example, if ids 7 and 9 both match
            // the name prefix and id 9's first row was modified later, only id 9's questions are
            // used.
            var latestVersion = questions.GroupBy(s => s.Value<int>("SurveyId")).OrderByDescending(s => s.First().Value<DateTime>("LastModifiedDateTime")).FirstOrDefault();

            JArray questionArray = new JArray();
            // GroupBy keeps the order in which each PageId first appears, so pages follow the
            // query's PageId sort. Each page becomes an object whose Controls array is ordered by
            // QuestionOrder.
            var questionsByPage = latestVersion.GroupBy(t => t.Value<int>("PageId"));
            foreach (var page in questionsByPage)
            {
                JObject pageObject = new JObject();
                pageObject.Add("Controls", new JArray(page.OrderBy(q => q.Value<int>("QuestionOrder"))));
                questionArray.Add(pageObject);
            }

            // The array holds at least one page here, so both flags are set. A single-page survey
            // gets FirstPage and LastPage on the same object.
            questionArray.First["FirstPage"] = true;
            questionArray.Last["LastPage"] = true;

            // The pages go to the parent process bag when there is one, unless UseChildProcess is
            // set, in which case they go to the current process.
            if (context.ParentProcess != null && !UseChildProcess)
            {
                context.ParentProcess.PropertyBag.UpdateBag(ResultProperty, questionArray);
            }
            else
            {
                context.CurrentProcess.PropertyBag.UpdateBag(ResultProperty, questionArray);
            }

            return Task.FromResult(true);
        }
    }
#pragma warning restore CS0618 // Type or member is obsolete
}
