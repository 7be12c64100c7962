/*
 * Stores and reads records in an SQLite-backed store through an IDatabaseImplementation. It
 * handles two kinds of data: JSON documents described by a PersistenceInfo, and typed
 * IBusinessEntity classes whose tables are created at construction. Each public async JSON write
 * passes its matching ...Internal method to the IDatabaseQueueManager; most of those ensure the
 * table exists (creating it when missing) and expire the entity's SimpleCache entry before
 * writing. The JSON reads and most typed-entity methods lock on the static Locker instead.
 * Row-by-row writes can be gated by UpdateLogic conditions, keep immutable fields, record changed
 * fields and notify the entity's watcher before writing; reads parse, filter, cap, sort and may
 * fill or serve a whole-table cache.
 */
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Contracts;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using SQLite;
using SQLitePCL;
using System.Linq.Expressions;
using System.Threading.Tasks;

/***
* Name: Database
* Description: This file contains the core database that is used by the SmartPhone application. The Database class is the main entry
*              point for clients wishing to interact with the database features. This class provides several methods that perform the
*              functions of reading and writing data objects of all kinds. The database supports both dynamic JSON based objects and
*              statically defined business entity objects.
*/
namespace Smartphone.Core.DAL
{
    /// <summary>
    /// The main Database class.  Used to interact with the underlying database to read, write, delete, count, and query objects.
    /// Supports serializing and de-serializing generic JSON objects as well as statically defined business entity objects.
    /// </summary>
    public class Database : IDatabase
    {
        /// <summary>
        /// Whole-table JSON cache keyed by entity name. The JSON write paths expire the entity's
        /// entry before writing, so later reads reload from the table instead of serving old rows.
        /// </summary>
        private SimpleCache _cache;
        /// <summary>
        /// The store that every method here delegates to; exposed unchanged through Implementation.
        /// </summary>
        private IDatabaseImplementation _db;
        /// <summary>
        /// Runs the JSON write operations handed to QueueOperation; each public async write awaits
        /// the result of its ...Internal counterpart through it.
        /// </summary>
        private IDatabaseQueueManager _dbqm;
        /// <summary>
        /// Resolved lazily by the ConfigurationManager property and stays null until a lookup
        /// returns a service.
        /// </summary>
        private IConfigurationManager _configurationManager;
        public IDatabaseImplementation Implementation => _db;
        /// <summary>
        /// Names of tables known to exist, filled by HasTable and CreateJsonTable so repeated
        /// checks can skip the store query.
        /// </summary>
        private List<string> _tables = new List<string>();
        /// <summary>
        /// At most one watcher per entity name, added by AddWatcher. It is consulted on row-by-row
        /// adds, updates and deletes, but not by the bulk operations.
        /// </summary>
        private Dictionary<string, IDatabaseWatcher> _watchers = new Dictionary<string, IDatabaseWatcher>();
        /// <summary>
        /// Static, so it is shared by every Database instance in the process. The JSON reads and
        /// typed-entity methods lock on it, and Close takes it on each attempt.
        /// </summary>
        private static readonly object Locker = new object();

        /// <summary>
        /// Database constructor
        /// </summary>
        /// <param name="creator"></param>
        public Database(Func<IDatabaseImplementation> creator)
        {
            // The error and busy handlers are attached before any table is created, so events
            // raised during the table creation below are already handled.
            _db = creator();
            _db.OnDatabaseError += HandleDatabaseError;
            _db.OnDatabaseBusy += HandleDatabaseBusy;

            var interfaceType = typeof(IBusinessEntity);
            // Finds every concrete class in this assembly whose implemented interfaces include
            // IBusinessEntity. TypeInfo.ImplementedInterfaces also lists interfaces inherited
            // through base classes, so a subclass of an entity gets its own table.
            var entityTypes = typeof(Database).GetTypeInfo().Assembly.DefinedTypes.Where(t => !t.IsAbstract && t.IsClass && t.ImplementedInterfaces.Any(i => i == interfaceType));
            foreach (var t in entityTypes)
            {
                var type = t.AsType();
                _db.CreateTableFromType(type);
            }

            // Both services are fetched with RequireService, unlike the optional RequestService
            // lookups used elsewhere in this class.
            _dbqm = ServiceRegistry.RequireService<IDatabaseQueueManager>();
            _cache = ServiceRegistry.RequireService<SimpleCache>();
        }

        /// <summary>
        /// Goes through our light view table update fields and attempts to upgrade if the field has been added or changed
        /// </summary>
        public void CheckLightViewUpdates()
        {
            // Only light-view entities whose table already exists are upgraded. Tables created
            // later get their light view fields from CreateJsonTable, which passes
            // GetLightViewFields.
            if (this.ConfigurationManager.LightViewFields?.Keys != null)
            {
                foreach (string lightViewKey in this.ConfigurationManager.LightViewFields.Keys)
                {
                    if (this.HasTable(lightViewKey))
                    {
                        _db.UpgradeLightViewTable(lightViewKey);
                    }
                }
            }
        }


        /// <summary>
        /// Shows the relaunch message when the store reports it is busy. If no INotificationService
        /// is registered, the event is ignored.
        /// </summary>
        private void HandleDatabaseBusy(object sender, EventArgs e)
        {
            var notificationService = ServiceRegistry.RequestService<INotificationService>();
            if (notificationService != null)
            {
                notificationService.ShowMessage(new Business.Configuration.Controls.DynamicControlMessage(){ LCID = "*", Caption = "Database Error", Message = "A database error has been detected. Please close and relaunch the application." }, NotificationType.Ok);
            }
        }


        /// <summary>
        /// Shows a message asking the user to clear application data when the store raises an
        /// error. Does nothing when no INotificationService is registered.
        /// </summary>
        private void HandleDatabaseError(object sender, EventArgs e)
        {
            var notificationService = ServiceRegistry.RequestService<INotificationService>();
            if (notificationService != null)
            {
                notificationService.ShowMessage(new DynamicControlMessage() { LCID = "*", Caption = "Database Error", Message = "Database corruption has been detected. Please clear your application data and refresh your jobs." }, NotificationType.Ok);
            }
        }

        /// <summary>
        /// Row-by-row counterpart of ApplyBulkUpdates. It runs ApplyJsonChangesInternal on the
        /// queue manager, so add, update and delete conditions and watchers apply to each item.
        /// </summary>
        public async Task<JsonChangeResult> ApplyJsonChanges(PersistenceInfo pi, JArray list, UpdateLogic updateLogic)
        {
            return await _dbqm.QueueOperation(() =>
            {
                return this.ApplyJsonChangesInternal(pi, list, updateLogic);
            });
        }


        /// <summary>
        /// Faster path that skips per-item conditions, change tracking and watchers. Items are
        /// split by UpdateLogic.IsDelete, then upserted and deleted as two queued bulk operations.
        /// The bulk upsert does not distinguish inserts, so every kept item counts as Updated and
        /// Added stays zero. For example, 5 items with 2 marked deleted give Updated 3 and Deleted
        /// 2.
        /// </summary>
        public async Task<JsonChangeResult> ApplyBulkUpdates(PersistenceInfo pi, JArray list, UpdateLogic updateLogic)
        {
            var itemsToProcess = new List<JObject>();
            var itemsToDelete = new List<JObject>();
            var jcr = new JsonChangeResult();

            // 1 - Evaluate each item - we will skip deleted items all together 
            foreach (var jItem in list.Values<JObject>())
            {
                // With no UpdateLogic, no item is treated as a delete.
                if (updateLogic == null  || updateLogic.IsDelete(jItem) == false)
                {
                    itemsToProcess.Add(jItem);
                    jcr.Updated++;
                }
                else
                {
                    itemsToDelete.Add(jItem);
                    jcr.Deleted++;
                }
            }

            // 2 - Update & insert - no trigger methods are invoked!
            await this.BulkUpsert(pi, JArray.FromObject(itemsToProcess));

            // 3 - Delete - no trigger methods are invoked!
            await this.BulkDelete(pi, JArray.FromObject(itemsToDelete));

            // 4 - return the change results
            return jcr;
        }


        /// <summary>
        /// Applies a list item by item. With no UpdateLogic every item is added or updated;
        /// otherwise IsDelete chooses between AddOrUpdate and DeleteItem. An item AddOrUpdate
        /// ignores (null entry or failed condition) returns Ignore and lands in the Updated count.
        /// DeleteItem reports nothing back, so Deleted counts delete requests, not rows removed.
        /// </summary>
        private JsonChangeResult ApplyJsonChangesInternal(PersistenceInfo pi, JArray list, UpdateLogic updateLogic)
        {
            // One evaluation context is shared by all items in the list and passed to every
            // condition and watcher call.
            var context = EvaluationContext.Default();

            if (!HasTable(pi.EntityName))
            {
                CreateJsonTable(pi);
            }
            // Expired before any write so that the next read reloads the table.
            _cache.Expire(pi.EntityName);

            var jcr = new JsonChangeResult();

            foreach (var jItem in list.Values<JObject>())
            {

                if (updateLogic == null || updateLogic.IsDelete(jItem) == false)
                {
                    if (this.AddOrUpdate(context, pi, jItem, updateLogic) == JsonChange.Add)
                    {
                        jcr.Added++;
                    }
                    else
                    {
                        jcr.Updated++;
                    }
                }
                else
                {
                    this.DeleteItem(context, pi, jItem, updateLogic);
                    jcr.Deleted++;
                }
            }
            return jcr;
        }


        /// <summary>
        /// Queues a partial update: each item's properties are merged into the stored record
        /// instead of replacing it.
        /// </summary>
        public async Task<JsonChangeResult> UpdateFields(PersistenceInfo pi, JArray list, UpdateLogic updateLogic)
        {
            return await _dbqm.QueueOperation(() =>
            {
                return this.UpdateFieldsInternal(pi, list, updateLogic);
            });
        }


        /// <summary>
        /// Unlike ApplyJsonChangesInternal, items whose row does not exist are ignored rather than
        /// inserted. Only JsonChange.Update results are counted, so ignored items appear in no
        /// count.
        /// </summary>
        private JsonChangeResult UpdateFieldsInternal(PersistenceInfo pi, JArray list, UpdateLogic updateLogic)
        {
            var context = EvaluationContext.Default();

            if (!HasTable(pi.EntityName))
            {
                CreateJsonTable(pi);
            }
            _cache.Expire(pi.EntityName);

            var jcr = new JsonChangeResult();

            foreach (var jItem in list.Values<JObject>())
            {
                if (updateLogic == null || updateLogic.IsDelete(jItem) == false)
                {
                    if (this.UpdateFieldsOnRecord(context, pi, jItem, updateLogic) == JsonChange.Update)
                    {
                        jcr.Updated++;
                    }
                }
                else
                {
                    this.DeleteItem(context, pi, jItem, updateLogic);
                    jcr.Deleted++;
                }
            }
            return jcr;
        }

        /// <summary>
        /// Tries up to five times to close the store, taking Locker on each attempt so that no
        /// locked read is in progress. Exceptions are swallowed, so after five failures the method
        /// returns without closing the store and without reporting it.
        /// </summary>
        public void Close()
        {
            int count = 0;
            bool cleanedUp = false;
            while (count < 5 && cleanedUp == false)
            {
                try
                {
                    lock (Locker)
                    {
                        _db.Close();
                        cleanedUp = true;
                    }
                }
                catch (Exception)
                {
                    count++;
                }
            }
        }

        /// <summary>
        /// Queues a plain insert of the whole array, bypassing conditions, change tracking and
        /// watchers.
        /// </summary>
        public async Task<bool> BulkInsert(PersistenceInfo pi, JArray json)
        {
            return await _dbqm.QueueOperation(() =>
            {
                return this.BulkInsertInternal(pi, json);
            });
        }


        /// <summary>
        /// Queues an insert-or-update of the whole array; ApplyBulkUpdates uses this for its
        /// non-deleted items.
        /// </summary>
        public async Task<bool> BulkUpsert(PersistenceInfo pi, JArray json)
        {
            return await _dbqm.QueueOperation(() =>
            {
                return BulkUpsertInternal(pi, json);
            });
        }


        /// <summary>
        /// Like the other internal writers, ensures the table exists and expires the entity's cache
        /// before handing the whole array to the store in one call.
        /// </summary>
        private bool BulkInsertInternal(PersistenceInfo pi, JArray json)
        {
            if (!HasTable(pi.EntityName))
            {
                this.CreateJsonTable(pi);
            }
            _cache.Expire(pi.EntityName);
            _db.BulkInsert(pi, json);
            return true;
        }

        private bool BulkUpsertInternal(PersistenceInfo pi, JArray json)
        {
            if (!HasTable(pi.EntityName))
            {
                this.CreateJsonTable(pi);
            }
            _cache.Expire(pi.EntityName);
            _db.BulkUpsert(pi, json);
            return true;
        }


        /// <summary>
        /// Queues a save of one object or an array of objects. With enforceUpdate true, only
        /// existing rows are updated and unknown ids are ignored.
        /// </summary>
        public async Task<JsonChangeResult> SaveJson(PersistenceInfo pi, JToken json, bool enforceUpdate = false, UpdateLogic updateLogic = null)
        {
            return await _dbqm.QueueOperation(() =>
            {
                return this.SaveJsonInternal(pi, json, enforceUpdate, updateLogic);
            });
        }

        /// <summary>
        /// Queues regeneration of the LightView column for the given records;
        /// UpdateLightViewsInternal decides which records are rewritten.
        /// </summary>
        public async Task<bool> UpdateLightViews(PersistenceInfo pi, JArray list, bool refresh)
        {
            return await _dbqm.QueueOperation(() =>
            {
                return this.UpdateLightViewsInternal(pi, list, refresh);
            });
        }


        /// <summary>
        /// A JArray is saved element by element. Any other token is cast to JObject, and a token
        /// that is not an object becomes null. AddOrUpdate reports that as Ignore, so nothing is
        /// counted.
        /// </summary>
        private JsonChangeResult SaveJsonInternal(PersistenceInfo pi, JToken json, bool enforceUpdate = false, UpdateLogic updateLogic = null)
        {
            var context = EvaluationContext.Default();

            var result = new JsonChangeResult();

            if (!HasTable(pi.EntityName))
            {
                CreateJsonTable(pi);
            }
            _cache.Expire(pi.EntityName);

            if (json is JArray)
            {
                foreach (var j in ((JArray)json).Values<JObject>())
                {
                    var individual = AddOrUpdate(context, pi, j, updateLogic, enforceUpdate);
                    UpdateJsonResult(result, individual);
                }
            }
            else
            {
                var individual = AddOrUpdate(context, pi, json as JObject, updateLogic, enforceUpdate);
                UpdateJsonResult(result, individual);
            }
            return result;
        }

        /// <summary>
        /// Rewrites a record with its light view when refresh is true, when it has no
        /// CYLADEX_NeedsLightView property, or when that flag is true. GetLightJson sets the flag
        /// to true on rows read without a light view and false on rows that have one. Passing its
        /// output back here with refresh false therefore rebuilds only the missing light views.
        /// </summary>
        private bool UpdateLightViewsInternal(PersistenceInfo pi, JArray list, bool refresh)
        {
            var context = EvaluationContext.Default();

            if (!HasTable(pi.EntityName))
            {
                CreateJsonTable(pi);
            }
            _cache.Expire(pi.EntityName);

            foreach (var j in list.Values<JObject>())
            {
                if (refresh || j["CYLADEX_NeedsLightView"] == null || j["CYLADEX_NeedsLightView"].Value<bool>())
                {
                    // Passes no UpdateLogic, so no conditions apply, and new records are inserted
                    // as well as existing ones updated.
                    this.AddOrUpdate(context, pi, j, null, false, true);
                }
            }
            return true;
        }

        /// <summary>
        /// Maps one AddOrUpdate outcome onto the running totals. JsonChange.Ignore, or any other
        /// value, leaves every count unchanged.
        /// </summary>
        private void UpdateJsonResult(JsonChangeResult result, JsonChange individual)
        {
            switch (individual)
            {
                case JsonChange.Add:
                    result.Added++;
                    break;
                case JsonChange.Update:
                    result.Updated++;
                    break;
                case JsonChange.Delete:
                    result.Deleted++;
                    break;
            }
        }

        /// <summary>
        /// Queues a delete of one record located by its id. Watchers are notified, but no delete
        /// condition is checked because no UpdateLogic is passed.
        /// </summary>
        public async Task<bool> DeleteJson(PersistenceInfo pi, JToken obj)
        {
            return await _dbqm.QueueOperation(() =>
            {
                return DeleteJsonInternal(pi, obj);
            });
        }


        private bool DeleteJsonInternal(PersistenceInfo pi, JToken obj)
        {
            var context = EvaluationContext.Default();

            if (!HasTable(pi.EntityName))
            {
                CreateJsonTable(pi);
            }
            _cache.Expire(pi.EntityName);
            DeleteItem(context, pi, obj);
            return true;
        }

        /// <summary>
        /// Queues a delete by a raw id value. The id goes to the store unchanged, with no existence
        /// check, condition or watcher.
        /// </summary>
        public async Task<bool> DeleteJsonById(PersistenceInfo pi, object id)
        {
            return await _dbqm.QueueOperation(() =>
            {
                return DeleteJsonByIdInternal(pi, id);
            });
        }

        private bool DeleteJsonByIdInternal(PersistenceInfo pi, object id)
        {
            if (!HasTable(pi.EntityName))
            {
                CreateJsonTable(pi);
            }
            _cache.Expire(pi.EntityName);
            _db.Delete(pi, id);
            return true;
        }

        /// <summary>
        /// Row-by-row delete: each element goes through DeleteItem, so the watcher is notified for
        /// each row that exists.
        /// </summary>
        public async Task<bool> DeleteList(PersistenceInfo pi, JArray list)
        {
            return await _dbqm.QueueOperation(() =>
            {
                return DeleteListInternal(pi, list);
            });
        }

        /// <summary>
        /// Bulk delete: all ids are collected first and removed in one store call, with no
        /// existence check, condition or watcher.
        /// </summary>
        public async Task<bool> BulkDelete(PersistenceInfo pi, JArray list)
        {
            return await _dbqm.QueueOperation(() =>
            {
                return BulkDeleteInternal(pi, list);
            });
        }

        private bool DeleteListInternal(PersistenceInfo pi, JArray list)
        {
            var context = EvaluationContext.Default();

            if (!HasTable(pi.EntityName))
            {
                CreateJsonTable(pi);
            }
            _cache.Expire(pi.EntityName);

            foreach (var jItem in list)
            {
                DeleteItem(context, pi, jItem);
            }
            return true;
        }

        private bool BulkDeleteInternal(PersistenceInfo pi, JArray list)
        {
            if (!HasTable(pi.EntityName))
            {
                CreateJsonTable(pi);
            }
            _cache.Expire(pi.EntityName);

            // Each id comes from IdSelectorPath when that path is set and resolves on the element,
            // otherwise from IdProperty. Ids stay as object values here, whereas DeleteItem reads
            // them as strings.
            List<object> ids = list.Select(obj => { return !string.IsNullOrEmpty(pi.IdSelectorPath) && obj.SelectToken(pi.IdSelectorPath) != null ? obj.SelectToken(pi.IdSelectorPath).Value<object>() : obj.Value<object>(pi.IdProperty); }).ToList();

            _db.BulkDelete(pi, ids);

            return true;
        }

        /// <summary>
        /// Deletes one record only if a row with its id exists. With ValidateDelete, the stored
        /// version, not the incoming token, is tested against DeleteCondition. The watcher then
        /// receives the incoming token with WatchChangeType.Remove while the row is still in the
        /// table, before the store delete.
        /// </summary>
        private void DeleteItem(EvaluationContext context, PersistenceInfo pi, JToken obj, UpdateLogic updateLogic = null)
        {
            // The selector path wins when it is set and resolves; otherwise IdProperty is used.
            // For example, IdSelectorPath "$.Header.Id" on {Header:{Id:"7"}} gives "7".
            var id = !string.IsNullOrEmpty(pi.IdSelectorPath) && obj.SelectToken(pi.IdSelectorPath) != null ? obj.SelectToken(pi.IdSelectorPath).Value<string>() : obj.Value<string>(pi.IdProperty);
            if (_db.Exists(pi, id))
            {
                if (updateLogic != null && updateLogic.ValidateDelete)
                {
                    var item = JToken.Parse(_db.GetItem(pi, id));
                    // if the delete condition is true, then we will delete, otherwise we will skip it
                    if (!context.Evaluate(updateLogic.DeleteCondition, item))
                    {
                        return;
                    }
                }
                if (_watchers.ContainsKey(pi.EntityName))
                {
                    _watchers[pi.EntityName].ProcessChange(WatchChangeType.Remove, obj, context);
                }
                _db.Delete(pi, id);
            }
        }

        /// <summary>
        /// Resolved on first use rather than in the constructor. If RequestService returns null,
        /// the lookup is retried on the next access.
        /// </summary>
        public IConfigurationManager ConfigurationManager
        {
            get
            {
                if (_configurationManager == null)
                {
                    _configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
                }
                return _configurationManager;
            }
        }

        /// <summary>
        /// Reads rows of an entity that match a filter column, or all rows when filterName is
        /// empty, then applies the optional condition, cap and sort. The cache is consulted and
        /// filled only when filterName is empty, because a filtered read returns a subset that
        /// cannot stand for the whole table. Returns an empty array when the table is missing,
        /// nothing matches or SQLite throws.
        /// </summary>
        public JArray GetFilteredJson(string entity, string filterName, object filterValue, ICondition condition, List<DynamicListSort> sort = null, int maxRecords = 0)
        {
            lock (Locker)
            {
                var context = EvaluationContext.Default();

                if (!HasTable(entity))
                {
                    return new JArray();
                }

                bool useCache = this.ConfigurationManager.CachedEntities.Contains(entity);

                // Served from cache only for configured entities that are already cached and read
                // without a filter. With no condition the cached array is returned whole, even
                // when maxRecords is set.
                if (useCache && _cache.IsCached(entity) && string.IsNullOrEmpty(filterName))
                {
                    JArray results;
                    if (condition == null)
                    {
                        results = _cache.GetCache(entity);
                    }
                    else if (maxRecords > 0)
                    {
                        results = new JArray(_cache.GetCache(entity).Where(c => context.Evaluate(condition, c)).Take(maxRecords));
                    }
                    else
                    {
                        results = new JArray(_cache.GetCache(entity).Where(c => context.Evaluate(condition, c)));
                    }
                    return sort == null ? results : DbHelpers.Sort(results, sort, context);
                }

                // A capped read stops early, so its rows would be an incomplete table; caching is
                // turned off for it.
                if (maxRecords > 0)
                {
                    useCache = false;
                }

                List<JObject> matches = new List<JObject>();
                JArray toCache = new JArray();
                try
                {
                    // The statement opened here is ended with EndGetFiltered once enumeration
                    // stops, including after an early break.
                    var stmt = _db.BeginGetFiltered(entity, filterName, filterValue);

                    foreach (var item in _db.GetFiltered(stmt))
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            JObject json;
                            try
                            {
                                // Rows that fail to parse or parse to null are skipped and do not
                                // count toward maxRecords.
                                json = item.ParseJsonIgnoreLineInfo();
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            if (json == null)
                            {
                                continue;
                            }
                            // Every parsed row is kept for the cache before the condition is
                            // applied, so the cache holds the full table rather than only the
                            // matches.
                            if (useCache)
                            {
                                toCache.Add(json);
                            }
                            if (condition != null)
                            {
                                if (context.Evaluate(condition, json))
                                {
                                    matches.Add(json);
                                }
                            }
                            else
                            {
                                matches.Add(json);
                            }
                        }
                        // Checked after every row. With maxRecords 3, the loop stops right after
                        // the third match. The result is the first three matches in read order,
                        // sorted afterwards, not the first three in sort order.
                        if (maxRecords > 0 && matches.Count == maxRecords)
                        {
                            break;
                        }
                    }

                    _db.EndGetFiltered(stmt);

                    if (useCache && string.IsNullOrEmpty(filterName) && toCache.Any())
                    {
                        _cache.Cache(entity, toCache);
                    }

                    if (matches.Any())
                    {
                        var jm = new JArray(matches.Cast<object>().ToArray());
                        return sort == null ? jm : DbHelpers.Sort(jm, sort, context);
                    }

                    return new JArray();
                }
                catch (SQLiteException)
                {
                    return new JArray();
                }
            }
        }

        /// <summary>
        /// Reads an entity's light view rows, applies the optional condition and cap, and sorts; it
        /// never uses the cache. Each row yields the light JSON when present, otherwise the full
        /// JSON, tagged with CYLADEX_ flags that UpdateLightViewsInternal reads.
        /// </summary>
        public JArray GetLightJson(string entity, ICondition condition, List<DynamicListSort> sort = null, int maxRecords = 0, string currentRecordPropertyName = null)
        {
            lock (Locker)
            {
                var context = EvaluationContext.Default();
                IDynamicFormViewModelShared sharedViewModel = null;

                // The shared view model is fetched only when a property name is given; each row is
                // then put into its bag before the condition is evaluated.
                if (!string.IsNullOrEmpty(currentRecordPropertyName))
                {
                    sharedViewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                }

                if (!HasTable(entity))
                {
                    return new JArray();
                }
                List<JObject> matches = new List<JObject>();
                try
                {
                    sqlite3_stmt stmt;
                    try
                    {
                        stmt = _db.BeginGetLight(entity);
                    }
                    catch (Exception)
                    {
                        // If starting the light-view read throws, the entity's light view table is
                        // upgraded and the read is retried once. An exception from the retry is
                        // caught below only if it is an SQLiteException.
                        _db.UpgradeLightViewTable(entity);
                        stmt = _db.BeginGetLight(entity);
                    }
                    if (stmt == null)
                    {
                        return new JArray();
                    }

                    foreach (var item in _db.GetLight(stmt))
                    {
                        JObject json = null;
                        try
                        {
                            // Item1 is the light view JSON and Item2 the full record JSON. A light
                            // row keeps the full record as a string in CYLADEX_FullRecord and is
                            // flagged as a light view. A row without one falls back to the full
                            // record and is flagged CYLADEX_NeedsLightView.
                            if (!string.IsNullOrEmpty(item.Item1))
                            {
                                json = item.Item1.ParseJsonIgnoreLineInfo();
                                json["CYLADEX_FullRecord"] = item.Item2;
                                json["CYLADEX_IsLightView"] = true;
                                json["CYLADEX_NeedsLightView"] = false;
                            }
                            else if (!string.IsNullOrEmpty(item.Item2))
                            {
                                json = item.Item2.ParseJsonIgnoreLineInfo();
                                json["CYLADEX_NeedsLightView"] = true;
                            }
                        }
                        catch (Exception)
                        {
                            continue;
                        }

                        // When both columns are empty, json stays null and the row is skipped.
                        if (json != null)
                        {
                            if (condition != null)
                            {
                                // Stores the row in the shared property bag under
                                // currentRecordPropertyName, so the bag holds the row being tested
                                // while its condition is evaluated.
                                if (!string.IsNullOrEmpty(currentRecordPropertyName) && sharedViewModel != null && sharedViewModel.PropertyBag != null){
                                    sharedViewModel.PropertyBag.UpdateBag(currentRecordPropertyName, json, Business.Configuration.PropertyBag.PropertyBagUpdateType.Default);
                                }
                                if (context.Evaluate(condition, json))
                                {
                                    matches.Add(json);
                                }
                            }
                            else
                            {
                                matches.Add(json);
                            }

                            // Unlike GetFilteredJson, the cap is checked only for rows that
                            // produced JSON.
                            if (maxRecords > 0 && matches.Count == maxRecords)
                            {
                                break;
                            }
                        }
                    }

                    _db.EndGetLight(stmt);

                    if (matches.Any())
                    {
                        var ja = new JArray(matches.Cast<object>().ToArray());
                        return sort == null ? ja : DbHelpers.Sort(ja, sort, context);
                    }

                    return new JArray();
                }
                catch (SQLiteException)
                {
                    return new JArray();
                }
            }
        }

        /// <summary>
        /// Reads every row of an entity, applying the optional condition, cap and sort. It uses the
        /// same cache rules as an unfiltered GetFilteredJson. A caller may pass its own
        /// EvaluationContext; otherwise a default one is created.
        /// </summary>
        public JArray GetAllJson(string entity, ICondition condition = null, List<DynamicListSort> sort = null, int maxRecords = 0, string currentRecordPropertyName = null, EvaluationContext context = null)
        {
            lock (Locker)
            {
                if (context == null)
                {
                    context = EvaluationContext.Default();
                }
                IDynamicFormViewModelShared sharedViewModel = null;

                if (!string.IsNullOrEmpty(currentRecordPropertyName))
                {
                    sharedViewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                }

                if (!HasTable(entity))
                {
                    return new JArray();
                }

                bool useCache = false;
                // A null CachedEntities list disables caching for this read.
                if (this.ConfigurationManager.CachedEntities != null)
                {
                    useCache = this.ConfigurationManager.CachedEntities.Contains(entity);
                }
                if (useCache && _cache.IsCached(entity))
                {
                    JArray results;
                    if (condition == null)
                    {
                        results = _cache.GetCache(entity);
                    }
                    else if (maxRecords > 0)
                    {
                        results = new JArray(_cache.GetCache(entity).Where(c => context.Evaluate(condition, c)).Take(maxRecords));
                    }
                    else
                    {
                        results = new JArray(_cache.GetCache(entity).Where(c => context.Evaluate(condition, c)));
                    }
                    return sort == null ? results : DbHelpers.Sort(results, sort, context);
                }

                // As in GetFilteredJson, a capped read ends early and would cache only part of the
                // table.
                if (maxRecords > 0)
                {
                    useCache = false;
                }

                List<JObject> matches = new List<JObject>();
                JArray toCache = new JArray();
                try
                {
                    var stmt = _db.BeginGetAll(entity);

                    foreach (var item in _db.GetAll(stmt))
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            JObject json;
                            try
                            {
                                json = item.ParseJsonIgnoreLineInfo();
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            if (json == null)
                            {
                                continue;
                            }
                            // Rows are cached before condition filtering, so the cache holds every
                            // parsed row of the table.
                            if (useCache == true)
                            {
                                toCache.Add(json);
                            }
                            if (condition != null)
                            {
                                // The bag holds the row being tested while the condition is
                                // evaluated.
                                if (!string.IsNullOrEmpty(currentRecordPropertyName) && sharedViewModel != null && sharedViewModel.PropertyBag != null)
                                {
                                    sharedViewModel.PropertyBag.UpdateBag(currentRecordPropertyName, json, Business.Configuration.PropertyBag.PropertyBagUpdateType.Default);
                                }
                                if (context.Evaluate(condition, json))
                                {
                                    matches.Add(json);
                                }
                            }
                            else
                            {
                                matches.Add(json);
                            }
                        }
                        if (maxRecords > 0 && matches.Count == maxRecords)
                        {
                            break;
                        }
                    }
                    // The cache is stored only if at least one row parsed, so an empty table is
                    // read from the store on each call.
                    if (useCache && toCache.Any())
                    {
                        _cache.Cache(entity, toCache);
                    }

                    _db.EndGetAll(stmt);

                    if (matches.Any())
                    {
                        var ja = new JArray(matches.Cast<object>().ToArray());
                        return sort == null ? ja : DbHelpers.Sort(ja, sort, context);
                    }

                    return new JArray();
                }
                catch (SQLiteException)
                {
                    return new JArray();
                }
            }
        }

        /// <summary>
        /// Returns the parsed record, or null when the table is missing, the stored JSON is empty
        /// or it fails to parse.
        /// </summary>
        public JObject GetJson(PersistenceInfo pi, object id)
        {
            lock (Locker)
            {
                if (!HasTable(pi.EntityName))
                {
                    return null;
                }

                var json = _db.GetItem(pi, id);

                if (!string.IsNullOrEmpty(json))
                {
                    try
                    {
                        return json.ParseJsonIgnoreLineInfo();
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches the names from the store on every access and returns them as a new list.
        /// </summary>
        public IEnumerable<string> TableNames
        {
            get { return _db.GetTableNames().ToList(); }
        }

        /// <summary>
        /// Checks the in-memory list first, then the store. A positive answer is remembered and a
        /// negative one is not, so a missing table is queried again on every call.
        /// </summary>
        public bool HasTable(string tableName)
        {
            if (_tables.Contains(tableName))
            {
                return true;
            }

            if (_db.TableExists(tableName))
            {
                _tables.Add(tableName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 for a missing table without querying the store's count.
        /// </summary>
        public int Count(string tableName)
        {
            if (!HasTable(tableName))
            {
                return 0;
            }
            return _db.Count(tableName);
    }

    /// <summary>
    /// Any exception from the store's existence check is reported as false.
    /// </summary>
    public bool JsonExists(PersistenceInfo pi, object id)
{
    lock (Locker)
    {
        try
        {
            return _db.Exists(pi, id);
        }
        catch
        {
            return false;
        }
    }
}

    /// <summary>
    /// Queues removal of every row of the entity. Returns false when the table does not exist,
    /// without creating it.
    /// </summary>
    public async Task<bool> DeleteAll(PersistenceInfo pi)
{
    return await _dbqm.QueueOperation(() =>
    {
        return DeleteAllInternal(pi);
    });
}

    private bool DeleteAllInternal(PersistenceInfo pi)
{
    if (!HasTable(pi.EntityName))
    {
        return false;
    }
    _cache.Expire(pi.EntityName);
    _db.DeleteAll(pi);
    return true;
}

/// <summary>
/// Registers a watcher for an entity. If one is already registered the new one is ignored, so the
/// first registration stays in force.
/// </summary>
public void AddWatcher(string entity, IDatabaseWatcher watcher)
{
    if (!_watchers.ContainsKey(entity))
    {
        _watchers.Add(entity, watcher);
    }
}

/// <summary>
/// ToList runs the query while Locker is held; a deferred query returned as is would be enumerated
/// after the lock is released.
/// </summary>
public IEnumerable<T> GetItems<T>() where T : class, IBusinessEntity, new()
{
    lock (Locker)
    {
        return _db.Table<T>().ToList();
    }
}

/// <summary>
/// The predicate is handed to the table query as an expression, and the results are materialized
/// under the lock.
/// </summary>
public IEnumerable<T> GetItems<T>(Expression<Func<T, bool>> predicate) where T : class, IBusinessEntity, new()
{
    lock (Locker)
    {
        return _db.Table<T>().Where(predicate).ToList();
    }
}

public int Count<T>() where T : class, IBusinessEntity, new()
{
    lock (Locker)
    {
        return _db.Table<T>().Count();
    }
}

/// <summary>
/// Saves all items in one transaction, each through AddOrUpdateItem, which takes Locker again; a C#
/// lock can be re-entered by the thread that holds it. ToList copies the sequence first so it is
/// enumerated once.
/// </summary>
public void SaveItems<T>(IEnumerable<T> items) where T : class, IBusinessEntity, new()
{
    lock (Locker)
    {
        _db.RunInTransaction(() =>
        {
            foreach (var item in items.ToList())
            {
                this.AddOrUpdateItem(item);
            }
        });
    }
}

/// <summary>
/// Returns the entity with the given Id, or null when none matches.
/// </summary>
public T GetItem<T>(int id) where T : class, IBusinessEntity, new()
{
    lock (Locker)
    {
        return _db.Table<T>().Where(t => t.Id == id).FirstOrDefault();
    }
}

/// <summary>
/// Updates and returns the Id when an entity with that Id already exists; otherwise inserts and
/// returns the value of Insert.
/// </summary>
public int AddOrUpdateItem<T>(T item) where T : class, IBusinessEntity, new()
{
    lock (Locker)
    {
        if (this.GetItem<T>(item.Id) != null)
        {
            _db.Update(item);
            return item.Id;
        }
        return _db.Insert(item);
    }
}

/// <summary>
/// Uses the store's insert-or-replace in one call instead of the lookup done by AddOrUpdateItem.
/// </summary>
public int SaveItem<T>(T item) where T : class, IBusinessEntity, new()
{
    lock (Locker)
    {
        return _db.InsertOrReplace(item);
    }
}

public int CreateItem<T>(T item) where T : class, IBusinessEntity, new()
{
    lock (Locker)
    {
        return _db.Insert(item);
    }
}

public int DeleteItem<T>(int id) where T : class, IBusinessEntity, new()
{
    lock (Locker)
    {
        return _db.Delete<T>(id);
    }
}

public int ClearItems<T>()
{
    return _db.DeleteAll<T>();
}

/// <summary>
/// Extracts the key values of a JSON entry and passes them to the main AddOrUpdate overload. The id
/// comes from IdSelectorPath when it is set and present, otherwise from IdProperty as a string,
/// otherwise it is empty. Filter values are read as strings in FilterProperties order, matching the
/// column order that overload builds. For example, FilterProperties [Status, Region] with
/// {Status:"Open"} give ["Open", null].
/// </summary>
private JsonChange AddOrUpdate(EvaluationContext context, PersistenceInfo pi, JObject entry, UpdateLogic updateLogic = null, bool enforceUpdate = false, bool lightView = false)
{
    if (entry == null)
    {
        return JsonChange.Ignore;
    }
    string id;
    if (!string.IsNullOrEmpty(pi.IdSelectorPath) && entry.SelectToken(pi.IdSelectorPath) != null)
    {
        id = entry.SelectToken(pi.IdSelectorPath).Value<string>();
    }
    else
        if (!string.IsNullOrEmpty(pi.IdProperty) && entry.Value<object>(pi.IdProperty) != null)
    {
        id = entry.Value<object>(pi.IdProperty).ToString();
    }
    else
    {
        id = string.Empty;
    }
    DateTime? stamp = null;
    if (!string.IsNullOrEmpty(pi.TimestampProperty))
    {
        // The stamp is used only when a new row is inserted; the update path leaves the stored
        // timestamp column alone.
        stamp = entry.Value<DateTime>(pi.TimestampProperty);
    }
    List<object> filters = new List<object>();
    if (pi.FilterProperties != null)
    {
        foreach (var filterName in pi.FilterProperties)
        {
            filters.Add(entry.Value<string>(filterName));
        }
    }
    return this.AddOrUpdate(context, pi, entry, id, stamp, updateLogic, enforceUpdate, filters, lightView);
}


/// <summary>
/// Merges a partial object into an existing stored record. Only the Json column is rewritten, so
/// filter columns and the light view keep their stored values. A missing row, or a stored record
/// that fails UpdateCondition, yields Ignore.
/// </summary>
private JsonChange UpdateFieldsOnRecord(EvaluationContext context, PersistenceInfo pi, JToken updateObject, UpdateLogic updateLogic = null)
{
    var id = !string.IsNullOrEmpty(pi.IdSelectorPath) ? updateObject.SelectToken(pi.IdSelectorPath).Value<string>() : updateObject.Value<object>(pi.IdProperty).ToString();
    if (!_db.Exists(pi, id))
    {
        return JsonChange.Ignore;
    }
    // The stored record is parsed once; it is both the object tested by conditions and the one
    // modified and written back.
    var dbo = JToken.Parse(_db.GetItem(pi, id));
    if (updateLogic != null && updateLogic.UpdateCondition != null)
    {
        if (!context.Evaluate(updateLogic.UpdateCondition, dbo))
        {
            return JsonChange.Ignore;
        }
    }

    // The change text starts from the stored value of ChangedFieldProperty, and the name or label
    // of each differing check is appended. For example, a stored "Status" plus a differing field
    // check on "Notes" gives "StatusNotes".
    string changeFieldData = string.Empty;

    if (updateLogic != null)
    {
        if (!String.IsNullOrEmpty(updateLogic.ChangedFieldProperty))
        {
            JToken changedPropertyDbValue = dbo[updateLogic.ChangedFieldProperty];
            if (changedPropertyDbValue != null)
            {
                changeFieldData = changedPropertyDbValue.ToString();
            }
        }
        // Each field check names a field (Item1) and an optional parent property (Item2) to read
        // it from. Values are compared as strings with null treated as empty, so a field missing
        // from the update but set in the stored record counts as changed.
        foreach (Tuple<string, string> changeCheck in updateLogic.ChangeFieldChecks)
        {
            try
            {
                string updateOjbectValue;
                if (changeCheck.Item2 != null)
                {
                    updateOjbectValue = (updateObject[changeCheck.Item2].Value<string>(changeCheck.Item1) ?? String.Empty);
                }
                else
                {
                    updateOjbectValue = updateObject.Value<string>(changeCheck.Item1) ?? string.Empty;
                }
                string dboValue;
                if (changeCheck.Item2 != null)
                {
                    dboValue = dbo[changeCheck.Item2].Value<string>(changeCheck.Item1) ?? string.Empty;
                }
                else
                {
                    dboValue = dbo.Value<string>(changeCheck.Item1) ?? string.Empty;
                }
                if (updateOjbectValue != dboValue)
                {
                    changeFieldData += changeCheck.Item1;
                }
            }
            catch (Exception)
            {
                // we can ignore this -  it likely means one of the objects was null and we cant determine the field data
            }
        }
        // Each object check reads the token at Item1, as a JSONPath when it contains "$" and
        // otherwise as a direct property. It compares the two tokens with the comparer limited to
        // the Item3 token names and appends the Item2 text when they differ.
        foreach (Tuple<string, string, List<string>> changeCheck in updateLogic.ChangeObjectChecks)
        {
            try
            {
                JToken updateObjectToken = changeCheck.Item1.Contains("$") ? updateObject.SelectToken(changeCheck.Item1) : updateObject[changeCheck.Item1];
                JToken dboToken = changeCheck.Item1.Contains("$") ? dbo.SelectToken(changeCheck.Item1) : dbo[changeCheck.Item1];

                JTokenPropertyEqualityComparer comparer = new JTokenPropertyEqualityComparer();
                comparer.Tokens = changeCheck.Item3;
                if (!comparer.Equals(updateObjectToken, dboToken))
                {
                    changeFieldData += changeCheck.Item2;
                }
            }
            catch (Exception)
            {
                // we can ignore this -  it likely means one of the objects was null and we cant determine the text
            }
        }
        // The change text is written only when non-empty. Because it starts from the previous
        // value, it only grows across updates.
        if (!String.IsNullOrEmpty(updateLogic.ChangedFieldProperty))
        {
            if (!String.IsNullOrEmpty(changeFieldData))
            {
                dbo[updateLogic.ChangedFieldProperty] = changeFieldData;
            }
        }
    }

    // Copies each top-level property of the update over the stored record, skipping IdProperty so
    // the key cannot change. Nested objects are replaced whole, not merged.
    foreach (var child in updateObject.Children())
    {
        var cp = child as JProperty;
        if (cp != null)
        {
            if (cp.Name != pi.IdProperty)
            {
                dbo[cp.Name] = cp.Value;
            }
        }
    }

    // The watcher sees the merged record before it is written.
    if (_watchers.ContainsKey(pi.EntityName))
    {
        _watchers[pi.EntityName].ProcessChange(WatchChangeType.Update, dbo, context);
    }

      List<string> columns = new List<string> { "Json" };

      // Passes only the Json column, with no filter values and no light view.
      _db.Update(pi, id, dbo.ToString(), columns, new List<object>(), null);

    return JsonChange.Update;
}
/// <summary>
/// Core add-or-update for a JSON record whose id, timestamp and filter values are already
/// extracted. A new id is inserted unless enforceUpdate is set or AddCondition fails on the
/// incoming record. An existing id is replaced, with validation against the stored record when
/// ValidateUpdate is set.
/// </summary>
private JsonChange AddOrUpdate(EvaluationContext context, PersistenceInfo pi, JObject record, string id, DateTime? stamp, UpdateLogic updateLogic = null, bool enforceUpdate = false, List<object> filterProperties = null, bool lightView = false)
{
    if (!_db.Exists(pi, id))
    {
        // enforceUpdate restricts the call to existing rows; an unknown id is ignored, not
        // inserted.
        if (enforceUpdate)
        {
            return JsonChange.Ignore;
        }
        if (updateLogic != null && updateLogic.AddCondition != null)
        {
            // AddCondition is evaluated on the incoming record, since there is no stored one yet.
            if (!context.Evaluate(updateLogic.AddCondition, record))
            {
                return JsonChange.Ignore;
            }
        }
        // The column order must line up with the values passed to Insert: id, optional timestamp,
        // each filter property, Json, then LightView when built.
        List<string> columns = new List<string> {pi.IdProperty};
        if (!string.IsNullOrEmpty(pi.TimestampProperty))
        {
            columns.Add(pi.TimestampProperty);
        }
        if (pi.FilterProperties != null)
        {
            columns.AddRange(pi.FilterProperties);
        }
        columns.Add("Json");

        string lightViewJson = null;
        // The light view is built only on the UpdateLightViews path, and only for entities with
        // configured light view fields.
        if (lightView)
        {
            var entityLightViewFields = this.ConfigurationManager.GetLightViewFields(pi.EntityName);
            if (entityLightViewFields != null)
            {
                columns.Add("LightView");
                lightViewJson = LightViewHelper.GetLightView(record,entityLightViewFields)?.ToString();
            }
        }

        // The watcher is told of the add before the insert.
        if (_watchers.ContainsKey(pi.EntityName)) {
            _watchers[pi.EntityName].ProcessChange(WatchChangeType.Add, record, context);
        }

        _db.Insert(pi.EntityName, id, stamp, record.ToString(), columns, filterProperties ?? new List<object>(), lightViewJson);
        return JsonChange.Add;
    }

    // The update rewrites the filter columns, Json and optionally LightView; the id and timestamp
    // columns keep their stored values.
    var columnNames = new List<string>();

    if (pi.FilterProperties != null)
    {
        columnNames.AddRange(pi.FilterProperties);
    }
    columnNames.Add("Json");

    // recordInDb starts as the same object as record, so the immutable-field copies and change
    // text below also modify the caller's JObject.
    JToken recordInDb = record;

    if (updateLogic != null && updateLogic.ValidateUpdate)
    {
        // Validation runs against the stored version: UpdateCondition on it decides whether this
        // update happens at all.
        var dbo = JToken.Parse(_db.GetItem(pi, id));
        if (updateLogic.UpdateCondition != null)
        {
            if (!context.Evaluate(updateLogic.UpdateCondition, dbo))
            {
                return JsonChange.Ignore;
            }
        }
        // Each immutable field with a non-null stored value overwrites the incoming value, so the
        // stored value survives the update.
        foreach (var field in updateLogic.ImmutableFields)
        {
            var value = dbo.Value<object>(field);
            if (value != null)
            {
                recordInDb[field] = JToken.FromObject(value);
            }
        }
        // Same change tracking as UpdateFieldsOnRecord, but comparing the full incoming record
        // after its immutable fields were restored. The text starts from the stored
        // ChangedFieldProperty value and grows with the names and labels of differing checks.
        string checkField = string.Empty;

        if (!String.IsNullOrEmpty(updateLogic.ChangedFieldProperty))
        {
            JToken fieldData = dbo[updateLogic.ChangedFieldProperty];

            if (fieldData != null)
            {
                checkField = fieldData.ToString();
            }
        }

        foreach (Tuple<string, string> changeCheck in updateLogic.ChangeFieldChecks)
        {
            try
            {
                string objectFieldValue;

                if (changeCheck.Item2 != null)
                {
                    objectFieldValue = recordInDb[changeCheck.Item2].Value<string>(changeCheck.Item1) ?? String.Empty;
                }
                else
                {
                    objectFieldValue = recordInDb.Value<string>(changeCheck.Item1) ?? String.Empty;
                }
                string dboFieldValue;
                if (changeCheck.Item2 != null)
                {
                    dboFieldValue = dbo[changeCheck.Item2].Value<string>(changeCheck.Item1) ?? string.Empty;
                }
                else
                {
                    dboFieldValue = dbo.Value<string>(changeCheck.Item1) ?? String.Empty;
                }
                if (objectFieldValue != dboFieldValue)
                {
                    checkField += changeCheck.Item1;
                }
            }
            catch (Exception)
            {
                // we can ignore this -  it likely means one of the objects was null and we cant determine the text
            }
        }

        foreach (Tuple<string, string, List<string>> changeCheck in updateLogic.ChangeObjectChecks)
        {
            try
            {
                JToken objectFieldValue = changeCheck.Item1.Contains("$") ? recordInDb.SelectToken(changeCheck.Item1) : recordInDb[changeCheck.Item1];
                JToken dboFieldValue = changeCheck.Item1.Contains("$") ? dbo.SelectToken(changeCheck.Item1) : dbo[changeCheck.Item1];

                JTokenPropertyEqualityComparer comparer = new JTokenPropertyEqualityComparer();
                comparer.Tokens = changeCheck.Item3;
                if (!comparer.Equals(objectFieldValue, dboFieldValue))
                {
                    checkField += changeCheck.Item2;
                }
            }
            catch (Exception)
            {
                // we can ignore this -  it likely means one of the objects was null and we cant determine the text
            }
        }

        // Extended matching runs when RunExtendedMatch is absent or true for the stored record and
        // at least one condition exists. If RunExtendedMatching returns true, the stored record
        // replaces the incoming one, so the stored version is written back.
        if (updateLogic.RunExtendedMatch == null || context.Evaluate(updateLogic.RunExtendedMatch, dbo))
        {
            if (updateLogic.ExtendedMatchConditions != null && updateLogic.ExtendedMatchConditions.Any())
            {
                if (updateLogic.RunExtendedMatching(dbo, recordInDb, context))
                {
                    recordInDb = dbo;
                }
            }
        }
        // The change text is written into whichever record is kept, including the stored one after
        // a successful extended match.
        if (!String.IsNullOrEmpty(updateLogic.ChangedFieldProperty))
        {
            if (!String.IsNullOrEmpty(checkField))
            {
                recordInDb[updateLogic.ChangedFieldProperty] = checkField;
            }
        }
    }

    // The watcher receives the final record, after validation and any swap, before the write.
    if (_watchers.ContainsKey(pi.EntityName))
    {
        _watchers[pi.EntityName].ProcessChange(WatchChangeType.Update, recordInDb, context);
    }

    string updatedLightView = null;
    if (lightView)
    {
        var entityLightViewFields = this.ConfigurationManager.GetLightViewFields(pi.EntityName);
        if (entityLightViewFields != null)
        {
            columnNames.Add("LightView");
            updatedLightView = LightViewHelper.GetLightView(recordInDb, entityLightViewFields)?.ToString();
        }
    }

    _db.Update(pi, id, recordInDb.ToString(), columnNames, filterProperties ?? new List<object>(), updatedLightView);

    return JsonChange.Update;
}


/// <summary>
/// Creates the table with the entity's light view fields and its index, then records the name. Any
/// failure is swallowed and the name stays unrecorded, so HasTable asks the store again next time.
/// </summary>
private void CreateJsonTable(PersistenceInfo pi)
{
    try
    {
        _db.CreateTable(pi, this.ConfigurationManager.GetLightViewFields(pi.EntityName));
        _db.CreateIndex(pi);
        _tables.Add(pi.EntityName);
    }
    catch (Exception)
    {
    }
}

/// <summary>
/// Closes the store before deleting its file. When no IDatabaseCreator is registered, the file is
/// left in place.
/// </summary>
public void DropDatabase()
{
    this.Close();

    var creator = ServiceRegistry.RequestService<IDatabaseCreator>();

    if (creator != null)
    {
        var path = creator.GetDatabasePath(_db.DatabasePath);
        ServiceRegistry.RequireService<IStorageProvider>().DeleteFile(path, false, true);
    }
}

/// <summary>
/// Starts a raw SQL statement on the store; callers pair it with EndSql, as the Begin/End read
/// pairs above do.
/// </summary>
public sqlite3_stmt BeginSql(string sql)
{
    return _db.BeginSql(sql);
}

public void EndSql(sqlite3_stmt stmt)
{
    _db.EndSql(stmt);
}
}
}
