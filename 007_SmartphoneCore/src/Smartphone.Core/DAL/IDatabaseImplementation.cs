/*
 * Low-level SQLite storage of JSON entries keyed by entity name and id. Reads follow a three-step
 * pattern: a Begin call prepares a sqlite3_stmt, the matching Get call enumerates rows from that
 * statement, and the matching End call must then receive the same statement. Writes take the
 * serialized entry along with column names and filter values, and the bulk calls take whole JSON
 * arrays. Typed helpers cover tables mapped from classes. Two events signal database errors and
 * busy states.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using SQLite;

namespace Smartphone.Core.DAL
{
    public interface IDatabaseImplementation
    {
        void CreateTableFromType(Type t);

        void CreateTable(PersistenceInfo pi, List<string> lightViewProperties);

        void CreateIndex(PersistenceInfo pi);

        bool Exists(PersistenceInfo pi, object id);

        bool TableExists(string tableName);

        int Count(string tableName);

        void Insert(string entity, object id, DateTime? stamp, string entry, List<string> cols, List<object> filterProperties, string lightView = null);

        void BulkInsert(PersistenceInfo pi, JArray list, List<string> lightViewProperties = null);
        
        void BulkUpsert(PersistenceInfo pi, JArray list, List<string> lightViewProperties = null);

        void BulkDelete(PersistenceInfo pi, List<object> ids);
     
        /// <summary>
        /// BeginSql and EndSql bracket a raw statement in the same way that the Get calls bracket
        /// their statements.
        /// </summary>
        SQLitePCL.sqlite3_stmt BeginSql(string sql);

        void EndSql(SQLitePCL.sqlite3_stmt stmt);

        /// <summary>
        /// Start Get All.  This will be a method handler for any json objct.
        /// </summary>
        /// <param name="entity"></param>
        /// <returns>The prepared statement to iterate results.</returns>
        SQLitePCL.sqlite3_stmt BeginGetAll(string entity);

        /// <summary>
        /// Get all yields the json entry.
        /// </summary>
        /// <param name="statement">The prepared statement for get results.</param>
        /// <returns>queue of results</returns>
        IEnumerable<string> GetAll(SQLitePCL.sqlite3_stmt statement);

        /// <summary>
        /// Pass the statement returned by BeginGetAll here once the GetAll enumeration is finished.
        /// </summary>
        void EndGetAll(SQLitePCL.sqlite3_stmt statement);

        string GetItem(PersistenceInfo pi, object id);

        SQLitePCL.sqlite3_stmt BeginGetLight(string entity);

        /// <summary>
        /// Light rows come back as pairs of strings, not as single JSON entries.
        /// </summary>
        IEnumerable<Tuple<string, string>> GetLight(SQLitePCL.sqlite3_stmt statement);

        void EndGetLight(SQLitePCL.sqlite3_stmt statement);

        SQLitePCL.sqlite3_stmt BeginGetFiltered(string entityName, string filterName, object filtervalue);

        IEnumerable<string> GetFiltered(SQLitePCL.sqlite3_stmt statement);

        void EndGetFiltered(SQLitePCL.sqlite3_stmt statement);

        IEnumerable<string> GetTableNames();

        void Update(PersistenceInfo pi, object id, string entry, List<string> cols, List<object> filterProperties, string lightView = null);

        void Delete(PersistenceInfo pi, object id);

        void DeleteAll(PersistenceInfo pi);

        void RunInTransaction(Action a);

        void Close();

        void UpgradeLightViewTable(string table);

        string DatabasePath { get; }

        /// <summary>
        /// Table&lt;T&gt;, Update, Insert, InsertOrReplace, Delete&lt;T&gt;, DeleteAll&lt;T&gt; and
        /// DropTable&lt;T&gt; act on tables mapped from classes, as created by CreateTableFromType,
        /// and not on the JSON entry tables.
        /// </summary>
        TableQuery<T> Table<T>() where T : class, new();

        int Update(object item);

        int Insert(object item);

        int InsertOrReplace(object item);

        int Delete<T>(object id);

        int DeleteAll<T>();

        int DropTable<T>();

        event EventHandler OnDatabaseError;

        event EventHandler OnDatabaseBusy;
    }
}
