/*
 * Stores JSON documents in SQLite tables, one table per entity. Each row holds an id column, an
 * optional timestamp, optional filter columns, the full document in a Json column and an optional
 * LightView column. The class extends the sqlite-net connection, so typed object operations pass
 * straight to the base class. The document operations build SQL from a PersistenceInfo and bind
 * values as parameters. Locked operations share one static lock, and single-row document writes go
 * through DatabaseOperator, which makes up to five attempts. Streaming reads follow a
 * Begin/Get/End sequence: Begin prepares a native statement, Get steps it, and End finalizes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Newtonsoft.Json.Linq;
using SQLite;
using Sqlite3Statement = SQLitePCL.sqlite3_stmt;

namespace Smartphone.Core.DAL
{
    public class SQLiteDatabaseImplementation : SQLiteConnection, IDatabaseImplementation
    {
        /// <summary>
        /// Opens the file at path, creating it if needed, in read-write mode with SQLite's
        /// full-mutex threading. The final true argument tells sqlite-net to store DateTime values
        /// as ticks, which decides how timestamps bound by Insert, BulkInsert and BulkUpsert are
        /// written.
        /// </summary>
        public SQLiteDatabaseImplementation(string path)
            : base(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.Create, true)
        {
        }

        /// <summary>
        /// Returns true when at least one row in the entity's table has the given id. Any failure,
        /// such as a missing table, yields false instead of an exception. BulkUpsert calls this for
        /// each item to choose between update and insert.
        /// </summary>
        public bool Exists(PersistenceInfo pi, object id)
        {
            lock (syncObject)
            {
                try
                {
                    // A JValue id is unwrapped to its string form so the parameter compares as
                    // text; other ids are bound as they are.
                    var compiledId = id is JValue ? ((JValue)id).Value<string>() : id;

                    var command = base.CreateCommand($"select count(\"{pi.IdProperty}\") from \"{pi.EntityName}\" where \"{pi.IdProperty}\" = ?", new object[] { compiledId });
                    var stmt = SQLite3.Prepare2(Handle, command.CommandText);

                    var count = command.ExecuteScalar<int>();
                    SQLite3.Finalize(stmt);
                    return count > 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Matches only entries of type 'table' in sqlite_master, so a view or index with that name
        /// gives false, as does any error.
        /// </summary>
        public bool TableExists(string tableName)
        {
            lock (syncObject)
            {
                try
                {
                    var command = base.CreateCommand("SELECT count(name) FROM sqlite_master WHERE type='table' AND name= ?", new object[] { tableName });
                    var stmt = SQLite3.Prepare2(Handle, command.CommandText);

                    var count = command.ExecuteScalar<int>();
                    SQLite3.Finalize(stmt);
                    return count > 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The caller owns the returned statement: it reads rows through GetFiltered and must
        /// release the statement with EndGetFiltered, or the native statement is never finalized.
        /// </summary>
        public Sqlite3Statement BeginGetFiltered(string entityName, string filterName, object filtervalue)
        {
            if (filtervalue is JValue)
            {
                filtervalue = ((JValue)filtervalue).Value<string>();
            }
            var cmd = $"select Json from \"{entityName}\" where \"{filterName}\" = ?";

            var command = CreateCommand(cmd);
            var statement = SQLite3.Prepare2(Handle, command.CommandText);
            // The value is always bound as text, and null becomes an empty string, so a null
            // filter matches empty-string column values rather than SQL NULL. The -1 destructor
            // pointer is SQLite's transient marker, which makes SQLite take its own copy of the
            // text.
            SQLite3.BindText(statement, 1, filtervalue?.ToString() ?? string.Empty, -1, new IntPtr(-1));
            return statement;
        }

        /// <summary>
        /// Steps the statement and yields the Json column of each row. Because this is an iterator,
        /// the lock is taken on the first MoveNext and held until enumeration ends or the
        /// enumerator is disposed, so a consumer that stops early must dispose it to let other
        /// locked operations run. After the rows, one extra null element is yielded, which
        /// consumers must skip or treat as the end.
        /// </summary>
        public IEnumerable<string> GetFiltered(Sqlite3Statement stmt)
        {
            lock (syncObject)
            {
                while (SQLite3.Step(stmt) == SQLite3.Result.Row)
                {
                    var value = SQLite3.ColumnText16(stmt, 0);
                    yield return value;
                }
                // Is needed to ensure that the buffer finishes
                yield return null;
            }
        }

        public void EndGetFiltered(Sqlite3Statement stmt)
        {
            SQLite3.Finalize(stmt);
        }

        /// <summary>
        /// Prepares arbitrary SQL without binding any parameters; the caller steps the statement
        /// and must finalize it with EndSql.
        /// </summary>
        public Sqlite3Statement BeginSql(string sql)
        {
            var command = CreateCommand(sql);
            var statement = SQLite3.Prepare2(Handle, command.CommandText);
            return statement;
        }

        public void EndSql(Sqlite3Statement stmt)
        {
            SQLite3.Finalize(stmt);
        }

        /// <summary>
        /// Prepares a select of every row's Json for the entity; pair it with GetAll(statement) and
        /// EndGetAll.
        /// </summary>
        public Sqlite3Statement BeginGetAll(string entity)
        {
            var cmd = $"select Json from \"{entity}\"";
            var command = CreateCommand(cmd);
            var statement = SQLite3.Prepare2(Handle, command.CommandText);
            return statement;
        }

        /// <summary>
        /// Same stepping, lock lifetime and trailing null element as GetFiltered.
        /// </summary>
        public IEnumerable<string> GetAll(Sqlite3Statement statement)
        {
            lock (syncObject)
            {
                while (SQLite3.Step(statement) == SQLite3.Result.Row)
                {
                    var value = SQLite3.ColumnText16(statement, 0);
                    yield return value;
                }
                // Is needed to ensure that the buffer finishes
                yield return null;
            }
        }

        /// <summary>
        /// A null statement is ignored, so cleanup code can call this even when no statement was
        /// obtained.
        /// </summary>
        public void EndGetAll(Sqlite3Statement statement)
        {
            if (statement != null)
            {
                SQLite3.Finalize(statement);
            }
        }

        /// <summary>
        /// LightView is selected first, so GetLight reads column 0 as the light view and column 1
        /// as the document.
        /// </summary>
        public Sqlite3Statement BeginGetLight(string entity)
        {
            var cmd = $"select LightView, Json from \"{entity}\"";
            var command = CreateCommand(cmd);
            var statement = SQLite3.Prepare2(Handle, command.CommandText);
            return statement;
        }

        /// <summary>
        /// Yields (LightView, Json) pairs under the same lock lifetime as GetFiltered; the final
        /// element is a null tuple, not a pair of nulls.
        /// </summary>
        public IEnumerable<Tuple<string, string>> GetLight(Sqlite3Statement statement)
        {
            lock (syncObject)
            {
                while (SQLite3.Step(statement) == SQLite3.Result.Row)
                {
                    var lightView = SQLite3.ColumnText16(statement, 0);
                    var value = SQLite3.ColumnText16(statement, 1);
                    yield return new Tuple<string, string>(lightView, value);
                }
                // Is needed to ensure that the buffer finishes
                yield return null;
            }
        }

        public void EndGetLight(Sqlite3Statement statement)
        {
            if (statement != null)
            {
                SQLite3.Finalize(statement);
            }
        }

        /// <summary>
        /// Self-contained form of GetAll that prepares, steps and finalizes inside one iterator.
        /// The statement is finalized after the last row has been read, and the lock is held for
        /// the whole enumeration.
        /// </summary>
        public IEnumerable<string> GetAll(string entity)
        {
            lock (syncObject)
            {
                var cmd = $"select Json from \"{entity}\"";
                var command = CreateCommand(cmd);
                var statement = SQLite3.Prepare2(Handle, command.CommandText);
                while (SQLite3.Step(statement) == SQLite3.Result.Row)
                {
                    var value = SQLite3.ColumnText16(statement, 0);
                    yield return value;
                }
                SQLite3.Finalize(statement);
                // Is needed to ensure that the buffer finishes
                yield return null;
            }
        }

        /// <summary>
        /// Returns the Json of the row whose id column equals id.ToString(). A null
        /// PersistenceInfo, entity name, id property or id returns an empty string without
        /// querying. Unlike the other lookups, a JValue id is not unwrapped but passed through
        /// ToString.
        /// </summary>
        public string GetItem(PersistenceInfo pi, object id)
        {
            lock (syncObject)
            {
                if (pi?.EntityName == null || pi.IdProperty == null || id == null)
                {
                    return string.Empty;
                }

                var cmd = $"select Json from \"{pi.EntityName}\" where \"{pi.IdProperty}\" = ?";

                var command = CreateCommand(cmd, new object[] { id.ToString() });
                var statement = SQLite3.Prepare2(Handle, command.CommandText);

                var value = command.ExecuteScalar<string>();
                SQLite3.Finalize(statement);
                return value;
            }
        }

        /// <summary>
        /// Binds values in a fixed order: id, stamp when present, each filter value, the Json
        /// entry, and the light view when it is non-empty. cols must name the columns in that same
        /// order and count. For example, cols [Id, Modified, Status, Json] with a stamp and one
        /// filter value gives four placeholders bound to [id, stamp, status, entry]. The work runs
        /// through DatabaseOperator, so a failure is retried and then logged rather than thrown.
        /// </summary>
        public void Insert(string entity, object id, DateTime? stamp, string entry, List<string> cols, List<object> filterValues, string lightView = null)
        {
            DatabaseOperator(() =>
            {
                var cmd = $"insert into \"{entity}\"({string.Join(",", cols.Select(c => $"\"{c}\"").ToArray())})" +
                          $" values ({string.Join(",", cols.Select(c => $"?").ToArray())})";

                var compiledId = id is JValue ? ((JValue)id).Value<string>() : id;

                var values = new List<object> { compiledId };

                if (stamp != null)
                    values.Add(stamp);

                values.AddRange(filterValues);

                values.Add(entry);

                if (!string.IsNullOrEmpty(lightView))
                    values.Add(lightView);

                var command = CreateCommand(cmd, values.ToArray());
                var statement = SQLite3.Prepare2(Handle, command.CommandText);

                command.CommandText = cmd;

                command.ExecuteNonQuery();

                SQLite3.Finalize(statement);
                return 0;
            }, "InsertJson", entity);
        }

        /// <summary>
        /// Values are bound as the filter properties, then entry, then the light view when
        /// non-empty; the id comes last for the WHERE clause. cols must match the SET part. For
        /// example, cols [Status, Json] gives set "Status" = ?, "Json" = ? where Id = ?, bound to
        /// [status, entry, id]. Failures are retried by DatabaseOperator and not rethrown.
        /// </summary>
        public void Update(PersistenceInfo pi, object id, string entry, List<string> cols, List<object> filterProperties, string lightView = null)
        {
            DatabaseOperator(() =>
            {
                var cmd = $"update \"{pi.EntityName}\" set {string.Join(",", cols.Select(c => $"\"{c}\" = ? ").ToArray())} where \"{pi.IdProperty}\" = ? ";
                var compiledId = id is JValue ? ((JValue)id).Value<string>() : id;

                var values = new List<object>();
                values.AddRange(filterProperties);
                values.Add(entry);
                if (!string.IsNullOrEmpty(lightView))
                    values.Add(lightView);
                values.Add(compiledId);

                var command = CreateCommand(cmd, values.ToArray());
                var statement = SQLite3.Prepare2(Handle, command.CommandText);

                command.ExecuteNonQuery();

                SQLite3.Finalize(statement);
                return 0;
            }, "UpdateJson", pi.EntityName);
        }

        /// <summary>
        /// The typed overloads use sqlite-net's object mapping and return its affected-row count,
        /// or 0 once every attempt has failed. The type name is used only in the failure log.
        /// </summary>
        public int Update(object item)
        {
            return DatabaseOperator(() => base.Update(item), "UpdateObject", item?.GetType().Name);
        }

        public int InsertOrReplace(object item)
        {
            return DatabaseOperator(() => base.InsertOrReplace(item), "InsertOrReplaceObject", item?.GetType().Name);
        }

        public int Insert(object item)
        {
            return DatabaseOperator(() => base.Insert(item), "InsertObject", item?.GetType().Name);
        }

        /// <summary>
        /// Creates the entity table if it is absent, with untyped columns, which SQLite accepts.
        /// The columns are the id, the timestamp when set, each filter property, Json, and
        /// LightView whenever lightVieWProperties is non-null, even if empty. An existing table is
        /// left unchanged, so a LightView column added later needs UpgradeLightViewTable.
        /// </summary>
        public void CreateTable(PersistenceInfo pi, List<string> lightVieWProperties)
        {
            lock (syncObject)
            {
                var cmd = "create table if not exists \"" + pi.EntityName + "\"(\n";

                cmd = cmd + "\"" + pi.IdProperty + "\"\n";
                if (!string.IsNullOrEmpty(pi.TimestampProperty))
                {
                    cmd = cmd + "," + pi.TimestampProperty + "\n";
                }

                if (pi.FilterProperties != null)
                {
                    foreach (var prop in pi.FilterProperties)
                    {
                        cmd = cmd + "," + prop + "\n";
                    }
                }

                cmd = cmd + ",Json\n";

                if (lightVieWProperties != null)
                    cmd = cmd + ",LightView\n";

                cmd = cmd + ")";
                base.Execute(cmd);
            }
        }

        public void UpgradeLightViewTable(string table)
        {
            bool hasLightView = false;
            lock (syncObject)
            {
                var cmdCols = $"PRAGMA table_info({table})";
                var commandCols = CreateCommand(cmdCols);
                var statmentCols = SQLite3.Prepare2(Handle, commandCols.CommandText);

                while (SQLite3.Step(statmentCols) == SQLite3.Result.Row)
                {
                    if (SQLite3.ColumnText16(statmentCols, 1) == "LightView")
                    {
                        hasLightView = true;
                        break;
                    }
                }
                SQLite3.Finalize(statmentCols);

                if (!hasLightView)
                {
                    var cmd = $"ALTER TABLE " + table + " ADD COLUMN LightView";

                    base.Execute(cmd);
                }
            }
        }

        /// <summary>
        /// The unique index on the id column makes a duplicate id fail on insert. Insert then uses
        /// up all its attempts and logs, while BulkInsert rolls back its whole batch and rethrows.
        /// </summary>
        public void CreateIndex(PersistenceInfo pi)
        {
            lock (syncObject)
            {
                var cmd = $"create unique index if not exists \"{pi.EntityName}_Id\" on \"{pi.EntityName}\"(\"{pi.IdProperty}\")";
                base.Execute(cmd);

                if (pi.FilterProperties != null)
                {
                    foreach (var prop in pi.FilterProperties)
                    {
                        cmd = $"create index if not exists \"{pi.EntityName}_Filter\" on \"{pi.EntityName}\"(\"{prop}\")";
                        base.Execute(cmd);
                    }
                }
            }
        }

        public void CreateTableFromType(Type t)
        {
            lock (syncObject)
            {
                base.CreateTable(t);
            }
        }

        /// <summary>
        /// Deletes the row with the given id outside any transaction; exceptions reach the caller.
        /// </summary>
        public void Delete(PersistenceInfo pi, object id)
        {
            lock (syncObject)
            {
                var compiledId = id is JValue ? ((JValue)id).Value<string>() : id;

                var cmd = $"delete from \"{pi.EntityName}\" where \"{pi.IdProperty}\" = ? ";

                var command = CreateCommand(cmd, new object[] { compiledId });
                var statement = SQLite3.Prepare2(Handle, command.CommandText);

                command.ExecuteNonQuery();
                SQLite3.Finalize(statement);
            }
        }

        /// <summary>
        /// Lists the names from sqlite_master's table entries. As an iterator it holds the lock
        /// until enumeration ends, and unlike the Get methods it yields no trailing null.
        /// </summary>
        public IEnumerable<string> GetTableNames()
        {
            lock (syncObject)
            {
                var cmd = string.Format($"SELECT name FROM sqlite_master WHERE type='table'");

                var command = CreateCommand(cmd);
                var stm = SQLite3.Prepare2(Handle, command.CommandText);

                while (SQLite3.Step(stm) == SQLite3.Result.Row)
                {
                    var name = SQLite3.ColumnText16(stm, 0);
                    yield return name;
                }
                SQLite3.Finalize(stm);
            }
        }

        /// <summary>
        /// Returns 0 when the query fails, for example for a missing table, so 0 does not tell an
        /// empty table from an absent one.
        /// </summary>
        public int Count(string tableName)
        {
            lock (syncObject)
            {
                // This is an additional safety measure
                try
                {
                    var cmd = $"select count(*) from \"{tableName}\"";

                    var command = CreateCommand(cmd);
                    var stmt = SQLite3.Prepare2(Handle, command.CommandText);

                    var count = command.ExecuteScalar<int>();
                    SQLite3.Finalize(stmt);
                    return count;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Inserts each JObject in list inside one transaction. The column list is built once from
        /// the PersistenceInfo. Each item contributes its id and filter values read as strings, its
        /// timestamp as a DateTime, its full JSON text and, optionally, its light view. Any failure
        /// rolls back every row inserted so far and rethrows.
        /// </summary>
        public void BulkInsert(PersistenceInfo pi, JArray list, List<string> lightViewProperties = null)
        {
            lock (syncObject)
            {
                try
                {
                    BeginTransaction();
                    var cols = new List<string> { pi.IdProperty };
                    if (!string.IsNullOrEmpty(pi.TimestampProperty))
                    {
                        cols.Add(pi.TimestampProperty);
                    }

                    if (pi.FilterProperties != null)
                    {
                        cols.AddRange(pi.FilterProperties);
                    }

                    cols.Add("Json");

                    if (lightViewProperties != null)
                        cols.Add("LightView");

                    var cmd = $"insert into \"{pi.EntityName}\"({string.Join(",", cols.Select(c => $"\"{c}\"").ToArray())})" +
                              $" values ({string.Join(",", cols.Select(c => $"?").ToArray())})";

                    SQLiteCommand command = null;

                    // Values<JObject>() casts each element, so the array is expected to hold only
                    // objects.
                    foreach (var item in list.Values<JObject>())
                    {
                        var cmdItem = new List<object>();

                        cmdItem.Add(item.Value<string>(pi.IdProperty));

                        if (!string.IsNullOrEmpty(pi.TimestampProperty))
                        {
                            cmdItem.Add(item.Value<DateTime>(pi.TimestampProperty));
                        }

                        if (pi.FilterProperties != null)
                        {
                            foreach (var prop in pi.FilterProperties)
                            {
                                cmdItem.Add(item.Value<string>(prop));
                            }
                        }

                        // JObject.ToString() produces Newtonsoft's indented JSON text, which is
                        // what the Json column stores.
                        cmdItem.Add(item.ToString());

                        if (lightViewProperties != null)
                        {
                            var lightView = LightViewHelper.GetLightView(item, lightViewProperties);

                            // The helper's result is stored as its string form, and a null light
                            // view is stored as NULL.
                            cmdItem.Add(lightView?.ToString());
                        }

                        command = CreateCommand(cmd, cmdItem.ToArray());
                        command.CommandText = cmd;
                        var statement = SQLite3.Prepare2(Handle, command.CommandText);

                        command.ExecuteNonQuery();
                        SQLite3.Finalize(statement);
                    }

                    Commit();
                }
                catch (Exception)
                {
                    Rollback();
                    throw;
                }
            }
        }

        public void BulkDelete(PersistenceInfo pi, List<object> ids)
        {
            lock (syncObject)
            {
                try
                {
                    BeginTransaction();
                    foreach (var id in ids)
                    {
                        var compiledId = id is JValue ? ((JValue)id).Value<string>() : id;

                        var cmd = $"delete from \"{pi.EntityName}\" where \"{pi.IdProperty}\" = ? ";

                        var command = CreateCommand(cmd, new object[] { compiledId });
                        var statement = SQLite3.Prepare2(Handle, command.CommandText);

                        command.ExecuteNonQuery();
                        SQLite3.Finalize(statement);
                    }

                    Commit();
                }
                catch (Exception)
                {
                    Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Upserts each JObject in one transaction by checking Exists for each item and then
        /// running an update or an insert. Both statements come from one column list: the update is
        /// built first without the id, then the id is put at the front for the insert. For example,
        /// timestamp Modified and filter Status give update "Modified"=?, "Status"=?, "Json"=?
        /// where "Id"=? bound to [stamp, status, json, id], and an insert bound to [id, stamp,
        /// status, json]. Any failure rolls back and rethrows.
        /// </summary>
        public void BulkUpsert(PersistenceInfo pi, JArray list, List<string> lightViewProperties = null)
        {
            lock (syncObject)
            {
                try
                {
                    BeginTransaction();
                    var cols = new List<string>();

                    if (!string.IsNullOrEmpty(pi.TimestampProperty))
                    {
                        cols.Add(pi.TimestampProperty);
                    }

                    if (pi.FilterProperties != null)
                    {
                        cols.AddRange(pi.FilterProperties);
                    }

                    cols.Add("Json");

                    if (lightViewProperties != null)
                        cols.Add("LightView");

                    var cmdUpdate = $"update \"{pi.EntityName}\" set {string.Join(",", cols.Select(c => $"\"{c}\" = ? ").ToArray())} where \"{pi.IdProperty}\" = ? ";

                    cols.Insert(0, pi.IdProperty);

                    var cmdInsert = $"insert into \"{pi.EntityName}\"({string.Join(",", cols.Select(c => $"\"{c}\"").ToArray())})" +
                              $" values ({string.Join(",", cols.Select(c => $"?").ToArray())})";

                    SQLiteCommand command = null;

                    foreach (var item in list.Values<JObject>())
                    {
                        var objectId = item.Value<string>(pi.IdProperty);

                        // Exists takes the same lock again, which a Monitor allows on the owning
                        // thread. It sees rows inserted earlier in this transaction, so a repeated
                        // id later in the list is updated rather than inserted twice.
                        var exist = Exists(pi, objectId);

                        var cmdItem = new List<object>();

                        if (!string.IsNullOrEmpty(pi.TimestampProperty))
                        {
                            cmdItem.Add(item.Value<DateTime>(pi.TimestampProperty));
                        }

                        if (pi.FilterProperties != null)
                        {
                            foreach (var prop in pi.FilterProperties)
                            {
                                cmdItem.Add(item.Value<string>(prop));
                            }
                        }

                        cmdItem.Add(item.ToString());

                        if (lightViewProperties != null)
                        {
                            var lightView = LightViewHelper.GetLightView(item, lightViewProperties);

                            cmdItem.Add(lightView?.ToString());
                        }

                        if (exist)
                        {
                            // The id goes last to fill the WHERE placeholder.
                            cmdItem.Add(objectId);

                            command = CreateCommand(cmdUpdate, cmdItem.ToArray());
                            command.CommandText = cmdUpdate;
                        }
                        else
                        {
                            // The id goes first to match the insert's column order.
                            cmdItem.Insert(0, objectId);

                            command = CreateCommand(cmdInsert, cmdItem.ToArray());
                            command.CommandText = cmdInsert;
                        }

                        var statement = SQLite3.Prepare2(Handle, command.CommandText);

                        command.ExecuteNonQuery();
                        SQLite3.Finalize(statement);
                    }

                    Commit();
                }
                catch (Exception)
                {
                    Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes every row of the entity's table. Exceptions from the delete are caught and
        /// ignored, including those from a missing table.
        /// </summary>
        public void DeleteAll(PersistenceInfo pi)
        {
            lock (syncObject)
            {
                var cmd = $"delete from \"{pi.EntityName}\"";

                try
                {
                    var command = CreateCommand(cmd);
                    var statement = SQLite3.Prepare2(Handle, command.CommandText);

                    command.ExecuteNonQuery();
                    SQLite3.Finalize(statement);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Exposes sqlite-net's typed query builder directly, without taking the shared lock.
        /// </summary>
        public new SQLite.TableQuery<T> Table<T>() where T : class, new()
        {
            return base.Table<T>();
        }
        #region IDatabaseImplementation

        /// <summary>
        /// Raised only by DatabaseOperator after its fifth consecutive failure: OnDatabaseBusy when
        /// the last exception message contains "Busy", OnDatabaseError otherwise. Both pass null
        /// event args.
        /// </summary>
        public event EventHandler OnDatabaseBusy;
        public event EventHandler OnDatabaseError;

        /// <summary>
        /// These explicit interface members pass straight through to sqlite-net, without the shared
        /// lock or retries.
        /// </summary>
        int IDatabaseImplementation.Delete<T>(object id)
        {
            return base.Delete<T>(id);
        }

        int IDatabaseImplementation.DeleteAll<T>()
        {
            return base.DeleteAll<T>();
        }

        void IDatabaseImplementation.RunInTransaction(Action a)
        {
            base.RunInTransaction(a);
        }

        void IDatabaseImplementation.Close()
        {
            base.Close();
        }

        string IDatabaseImplementation.DatabasePath => base.DatabasePath;

        int IDatabaseImplementation.DropTable<T>()
        {
            return base.DropTable<T>();
        }
        #endregion

        /// <summary>
        /// Runs a under the lock up to five times. retry becomes true on the first success and ends
        /// the loop. Each exception raises retryCount, and after the fifth the failure is logged,
        /// passed to ExceptionHandler and reported through one of the events. The method then
        /// returns result, still 0. For example, two failures and then a success return the third
        /// attempt's result with nothing logged. Exceptions never reach the caller, and the lock is
        /// released between attempts.
        /// </summary>
        private int DatabaseOperator(Func<int> a, string operationName, string entity = null)
        {
            bool retry = false;
            int retryCount = 0;
            int result = 0;

            while (!retry && retryCount < 5)
            {
                try
                {
                    lock (syncObject)
                    {
                        result = a();
                    }
                    retry = true;
                }
                catch (Exception e)
                {
                    retryCount++;

                    if (retryCount >= 5)
                    {
                        var logger = ServiceRegistry.RequestService<ILoggingHandler>();
                        if (string.IsNullOrEmpty(entity))
                        {
                            logger.LogMessage(LoggingLevel.Error, "Failed to run {operationName} after 5 attempts", new object[] { operationName }, false);
                        }
                        else
                        {
                            logger.LogMessage(LoggingLevel.Error, "Failed to run {operationName} on entity {entity} after 5 attempts: {0}", new object[] { operationName, entity }, false);
                        }
                        ExceptionHandler.ProcessException(e, null, "Failed to run DB operation after 5 attempts: " + operationName);
                        // The substring match is case-sensitive on the exception message.
                        if (e.Message.Contains("Busy"))
                        {
                            OnDatabaseBusy?.Invoke(this, null);
                        }
                        else
                        {
                            OnDatabaseError?.Invoke(this, null);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Static, so every instance in the process shares this lock: connections to different
        /// files still serialize their locked operations.
        /// </summary>
        private static readonly object syncObject = new object();
    }
}
