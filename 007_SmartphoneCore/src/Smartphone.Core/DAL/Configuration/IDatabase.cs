using System;
using System.Collections.Generic;

using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Contracts;

using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;
using Smartphone.Core.Business.Configuration.Util;
using SQLitePCL;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.DAL
{
    /// <summary>
    /// Interface to the database that handles all ojects within the applicaiton, changes must be propagated to the platform specific implementations and all dependents
    /// </summary>
    public interface IDatabase
    {
        # region Legacy One-Off methods          
        /// <summary>
        /// Get a collection of the items within the data store
        /// </summary>
        /// <typeparam name="T">The type of object</typeparam>
        /// <returns>An IEnumurable of type T</returns>
        IEnumerable<T> GetItems<T>()
            where T : class, IBusinessEntity, new();

        /// <summary>
        /// Get a collection of the items within the data store
        /// </summary>
        /// <typeparam name="T">The type of object</typeparam>
        /// <param name="predicate">The predicate for indexing into the data store</param>
        /// <returns>An IEnumurable of type T</returns>
        IEnumerable<T> GetItems<T>(Expression<Func<T, bool>> predicate)
            where T : class, IBusinessEntity, new();

        /// <summary>
        /// Clear the data store and save a collection of the type
        /// </summary>
        /// <typeparam name="T">The type of the items</typeparam>
        /// <param name="items">The objects to be stored in the database, async to clear and save</param>
        void SaveItems<T>(IEnumerable<T> items)
            where T : class, IBusinessEntity, new();

        /// <summary>
        /// Get an item from the database
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="id">The id to fetch the object by</param>
        /// <returns>The item, null if not existing</returns>
        T GetItem<T>(int id)
            where T : class, IBusinessEntity, new();

        /// <summary>
        /// Create an item in the database
        /// </summary>
        /// <typeparam name="T">The type of the object to save (can be updated as version tag when method returns)</typeparam>
        /// <param name="item">The item to create</param>
        int CreateItem<T>(T item)
            where T : class, IBusinessEntity, new();

        /// <summary>
        /// Save an item in the database (creates if !Exists, else updates
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="item">The item to store in the database</param>
        /// <returns>The number of rows updated (can be updated as version tag when method returns)</returns>
        int SaveItem<T>(T item)
            where T : class, IBusinessEntity, new();

        /// <summary>
        /// Like GetItem, this legacy method keys on the int Id from IBusinessEntity, while the JSON
        /// methods below take an object id together with a PersistenceInfo.
        /// </summary>
        int DeleteItem<T>(int id)
            where T : class, IBusinessEntity, new();

        /// <summary>
        /// Clear out all entries of a given object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        int ClearItems<T>();


        /// <summary>
        /// Get a count of the rows of a given type
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <returns>The count of the objects in the database</returns>
        int Count<T>() where T : class, IBusinessEntity, new();

        /// <summary>
        /// Drop the database
        /// </summary>
        void DropDatabase();

        #endregion

        /// <summary>
        /// Check for light view schema changes
        /// </summary>
        void CheckLightViewUpdates();

        /// <summary>
        /// Iterate the list and apply the action to each item.  This will iterate the stream from remote data sources.
        /// </summary>
        /// <param name="pi">The type of action to be taken, defaults to add or update entry</param>
        /// <param name="list">The json array to operate on</param>
        /// <param name="updateLogic">optional business logic for updating</param>
        Task<JsonChangeResult> ApplyJsonChanges(PersistenceInfo pi, JArray list, UpdateLogic updateLogic);


		/// <summary>
        /// Iterate the list and apply the action to each item this will iterate the stream and yield changes to the main thread without awaiting creating up to 100 tasks per iteration.
        /// </summary>
        /// <param name="pi">The type of action to be taken</param>
        /// <param name="list">The json array to operate on</param>
        /// <param name="updateLogic">optional business logic for updating</param>
        Task<JsonChangeResult> ApplyBulkUpdates(PersistenceInfo pi, JArray list, UpdateLogic updateLogic);

        /// <summary>
        /// Update light view properties.
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="list">collection of json objects to update</param>
        /// <param name="refresh"> if true the lite view tables will be dropped and recreated</param>
        Task<bool> UpdateLightViews(PersistenceInfo pi, JArray list, bool refresh);

        /// <summary>
        /// Save the JSON object
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="json"></param>
        /// <param name="enforceUpdate">forces save even when record is the same based on update logic.  used when fetching the full item for replication and there is logic to compare.</param>
        /// <param name="updateLogic">Class with which you can override how updates save</param>
        Task<JsonChangeResult> SaveJson(PersistenceInfo pi, JToken json, bool enforceUpdate = false, UpdateLogic updateLogic = null);

        /// <summary>
        /// Given a list of json objects, update the fields specified in the persistance info
        /// </summary>
        /// <param name="pi">The persistince info according to updating</param>
        /// <param name="list">The JArray of objects to update</param>
        /// <param name="updateLogic">The update logic implementation to perform updates</param>
        Task<JsonChangeResult> UpdateFields(PersistenceInfo pi, JArray list, UpdateLogic updateLogic);

        /// <summary>
        /// Get a json object for a given data object
        /// </summary>
        /// <param name="pi">The id of the object</param>
        /// <param name="id">The id of the record you want to retrieve</param>
        /// <returns>Null if not found, otherwise the Object</returns>
        JObject GetJson(PersistenceInfo pi, object id);

        /// <summary>
        /// Get a json array of all items from the database
        /// </summary>
        /// <param name="entityName">The entity type contained in the array</param>
        /// <param name="condition">An optional filter for the query (note performance improvement)</param>
        /// <param name="sorts">An optional parameter signifiying the sort order for the query</param>
        /// <param name="maxRecords">Optional parameter to signify the maximum amount of records to return</param>
        /// <param name="currentRecordPropertyName">Optional parameter used to evaluate the current record in multiple contexts</param>
        /// <param name="context">Model context the call was made in (used for FCD)</param>
        /// <returns>A JArray of the items, empty otherwise</returns>
        JArray GetAllJson(string entityName, ICondition condition = null, List<DynamicListSort> sorts = null, int maxRecords = 0, string currentRecordPropertyName = null, EvaluationContext context = null);

        /// <summary>
        /// Get a trimmed down list of all items 
        /// </summary>
        /// <param name="entityName">The entity type contained in the array</param>
        /// <param name="condition">An optional filter for the query</param>
        /// <param name="sorts">An optional parameter signifiying the sort order for the query</param>
        /// <param name="maxRecords">An optional maximum number of records to return</param>
        /// <param name="currentRecordPropertyName">Optional parameter used to evaluate the current record in multiple contexts</param>
        /// <returns>list of items in a json array format</returns>
        JArray GetLightJson(string entityName, ICondition condition, List<DynamicListSort> sorts = null, int maxRecords = 0, string currentRecordPropertyName = null);

        /// <summary>
        /// Get all light json items for a given filterProperty in a List
        /// </summary>
        /// <param name="entity">The entity type contained in the array</param>
        /// <param name="filterName">The name of the filter</param>
        /// <param name="filterValue">The value you are filtering by</param>
        /// <param name="condition">An optional filter (collectionCondition)</param>
        /// <param name="sorts">An optional parameter signifiying the sort order for the query</param>
        /// <param name="maxRecords">An optional maximum number of records to return</param>
        /// <returns></returns>
        JArray GetFilteredJson(string entity, string filterName, object filterValue, ICondition condition, List<DynamicListSort> sort = null, int maxRecords = 0);

        /// <summary>
        /// Delete a given JSON object from the database
        /// </summary>
        /// <param name="pi">The PersistenceInfo object</param>
        /// <param name="json">The object to delete</param>
        /// <returns>True of successful</returns>        
        Task<bool> DeleteJson(PersistenceInfo pi, JToken json);

        /// <summary>
        /// Delete a given JSON object from the database
        /// </summary>
        /// <param name="pi">The PersistenceInfo object</param>
        /// <param name="id">The id of the record you want to delete</param>
        /// <returns>True of successful</returns>
        Task<bool> DeleteJsonById(PersistenceInfo pi, object id);


        /// <summary>
        /// Given a list of json objects of a poco type, delete the objects based on implementation of DeleteJsonById in each implementation of Database.
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="list"></param>
        /// <returns>Task finished bool</returns>        
        Task<bool> DeleteList(PersistenceInfo pi, JArray list);


        /// <summary>
        /// Given a list of json objects of a poco type, delete the objects.
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="list"></param>
        /// <returns>Task finished bool</returns>
        Task<bool> BulkDelete(PersistenceInfo pi, JArray list);

        /// <summary>
        /// Given a list of json objects of a poco type, insert the objects.
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="json"></param>
        /// <returns>Task finished bool</returns>
        Task<bool> BulkInsert(PersistenceInfo pi, JArray json);

        /// <summary>
        /// Given a list of json objects of a poco type, upsert the objects.
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="json"></param>
        /// <returns>Task finished bool</returns>        
        Task<bool> BulkUpsert(PersistenceInfo pi, JArray json);

        /// <summary>
        /// Watchers are registered per entity name. On a change the watcher's ProcessChange
        /// receives a WatchChangeType, the entity JSON and an EvaluationContext.
        /// </summary>
        void AddWatcher(string entityName, IDatabaseWatcher watcher);

        
        /// <summary>
        /// Get a list of the table names.
        /// </summary>
        IEnumerable<string> TableNames { get; }

        /// <summary>
        /// Determine if a table exists
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        bool HasTable(string tableName);

        /// <summary>
        /// Count the rows in the table
        /// </summary>
        int Count(string tableName);

        /// <summary>
        /// Evaluate if a json object exists in the database
        /// </summary>
        /// <param name="pi">The PersistenceInfo object</param>
        /// <param name="id"> the id of the record you are looking for evaluate existence for the table given. </param>
        bool JsonExists(PersistenceInfo pi, Object id);

        /// <summary>
        /// Close the database connections
        /// </summary>
        void Close();

        /// <summary>
        /// remove table record
        /// </summary>
        /// <param name="pi"></param>
        Task<bool> DeleteAll(PersistenceInfo pi);

        /// <summary>
        /// This hands out a raw SQLitePCL statement, which ties the interface to SQLitePCL. Every
        /// statement from BeginSql goes back through EndSql; a finally block keeps that pairing
        /// when the work in between throws.
        /// </summary>
        sqlite3_stmt BeginSql(string sql);

        /// <summary>
        /// Pass only a statement obtained from BeginSql on this same database.
        /// </summary>
        void EndSql(sqlite3_stmt stmt);

    }
}
