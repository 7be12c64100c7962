/*
 * Stores applications and their process configurations through an IDatabase, plus a JSON entity of
 * system messages. Process configs start as separate DataProcess rows keyed by application id. The
 * first LoadApplicationProcesses call for an app folds them into a JSON array on the app's
 * Processes column, saves the app and deletes the rows; later calls read that array instead.
 * Deleting an app also clears any remaining process rows.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.DataObjects;
using System.Linq;
using Smartphone.Core.Business.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Framework;
using System.Threading.Tasks;


namespace Smartphone.Core.DAL
{
    public class ConfigurationDatabase : IConfigurationDatabase
    {
        private readonly IDatabase _db;


        public ConfigurationDatabase(IDatabase db)
        {
            _db = db;
        }

        public IEnumerable<DataApplication> GetApps()
        {
            return _db.GetItems<DataApplication>();
        }

        public IEnumerable<DataApplication> GetLightApps()
        {
            // Reads only four columns through a raw prepared statement, so columns such as
            // Processes are not loaded. Being an iterator, it runs nothing until enumerated, and
            // EndSql runs only when enumeration reaches the end.
            var stmt = _db.BeginSql("SELECT Id, Name, Description, GlobalConfiguration FROM DataApplication");

            while (SQLite.SQLite3.Step(stmt) == SQLite.SQLite3.Result.Row)
            {
                var id = SQLite.SQLite3.ColumnInt(stmt, 0);
                var name = SQLite.SQLite3.ColumnText(stmt, 1);
                var description = SQLite.SQLite3.ColumnText(stmt, 2);
                var globalConfig = SQLite.SQLite3.ColumnText(stmt, 3);

                yield return new DataApplication() { Id = id, Name = name, Description = description, GlobalConfiguration = globalConfig };
            }

            _db.EndSql(stmt);

        }

        public DataApplication FindApp(string name)
        {
            // Name matching ignores case; the first match in GetItems order wins, and the result
            // is null if none matches.
            return _db.GetItems<DataApplication>()
                .FirstOrDefault(a => a.Name.Equals(name, System.StringComparison.OrdinalIgnoreCase));
        }


        public DataApplication FindApp(int appId)
        {
            return _db.GetItem<DataApplication>(appId);
        }

        public void SaveApp(DataApplication app)
        {
            _db.SaveItem(app);
        }

        public void DeleteApp(int appId)
        {
            if (_db.DeleteItem<DataApplication>(appId) > 0)
            {
                RemoveApplicationProcesses(appId);
            }
        }

        public void SaveProcess(int appId, int processId, ConfigFile file)
        {
            var process = file.SerializeToJsonString();
            var dp = new DataProcess()
            {
                ApplicationId = appId,
                Configuration = process,
                Id = processId,
                Timestamp = file.ProcessConfig.LastModified?.ToUniversalTime().DateTime ?? System.DateTime.UtcNow
            };
            _db.SaveItem(dp);
        }

        public IEnumerable<ConfigFile> LoadApplicationProcesses(DataApplication app)
        {
            IEnumerable<ConfigFile> processes = null;

            // If procssess doesn't exist, load them and store them


            if (string.IsNullOrEmpty(app.Processes))
            {
                // ToList runs the lazy CacheProcesses once, so the same list is serialized and
                // returned, and it is read before the rows are removed.
                processes = CacheProcesses(app.Id).ToList();


                // TypeNameHandling.Auto writes $type where the runtime type differs from the
                // declared one, while null and default values are left out of the text.
                var objs = processes.Select(c => JsonConvert.SerializeObject(c,
                                                                             new JsonSerializerSettings()
                                                                             {
                                                                                 TypeNameHandling = TypeNameHandling.Auto,
                                                                                 NullValueHandling = NullValueHandling.Ignore,
                                                                                 DefaultValueHandling = DefaultValueHandling.Ignore
                                                                             }));

                var jsonArray = string.Join(",", objs);

                // Each config is serialized on its own and then joined, giving for example
                // "[{...},{...}]", or "[]" when the app has no rows.
                var arrStr = $"[{jsonArray}]";

                // The app is saved with its array before the process rows are deleted.
                app.Processes = arrStr;
                SaveApp(app);

                // remove the old entries

                RemoveApplicationProcesses(app.Id);
            }

            // A stored array that fails to parse yields an empty list rather than an exception.
            if (processes == null)
            {
                try
                {
                    processes = app.Processes.DeserializeJsonString<List<ConfigFile>>();
                }
                catch (System.Exception)
                {
                    return new List<ConfigFile>();
                }
            }


            return processes;
        }

        private IEnumerable<ConfigFile> CacheProcesses(int appId)
        {

            foreach (var p in _db.GetItems<DataProcess>(p => p.ApplicationId == appId))
            {
                // Each row's Configuration holds one ConfigFile as JSON, as written by
                // SaveProcess.
                var stuff = (p as DataProcess).Configuration.DeserializeJsonString<ConfigFile>();
                yield return stuff;
            }
        }

        private void RemoveApplicationProcesses(int appId)
        {
            // ToList materialises the matches before deleting, so the query is not being
            // enumerated while rows are removed.
            foreach (var process in _db.GetItems<DataProcess>(p => p.ApplicationId == appId).ToList())
            {
                _db.DeleteItem<DataProcess>(process.Id);
            }
        }

        public System.DateTimeOffset GetLastModifiedApp()
        {
            var d = _db.GetItems<DataApplication>()
                 .OrderByDescending(a => a.Timestamp)
                 .FirstOrDefault();

            // Both an empty table and a timestamp equal to DateTime.MinValue give
            // DateTimeOffset.MinValue.
            if (d != null && d.Timestamp != System.DateTime.MinValue)
            {
                return new System.DateTimeOffset(d.Timestamp);
            }
            else
            {
                return System.DateTimeOffset.MinValue;
            }
        }

        public void Purge()
        {
            _db.ClearItems<DataProcess>();
            _db.ClearItems<DataApplication>();
        }

        public async Task<bool> SaveSystemMessage(JToken json)
        {
            // System messages are stored as JSON under a fixed entity name, with Id and Timestamp
            // as their key and time properties.
            await _db.SaveJson(new PersistenceInfo() { EntityName = "DC_CORE_SYS_MESSAGE", IdProperty = "Id", TimestampProperty = "Timestamp" }, json, false);

            return true;
        }

        public async Task<bool> DeleteSystemMessages()
        {
            await _db.DeleteAll(new PersistenceInfo() { EntityName = "DC_CORE_SYS_MESSAGE", IdProperty = "Id", TimestampProperty = "Timestamp" });

            return true;
        }

        public JArray GetSystemMessages()
        {
            // Returns all system messages sorted on Timestamp, treated as a date-time field.
            return _db.GetAllJson("DC_CORE_SYS_MESSAGE", null, new List<Business.Configuration.Controls.DynamicListSort>
            {
                 new Business.Configuration.Controls.DynamicListSort("Timestamp", false, Business.Configuration.Controls.SortFieldType.DateTime)
            }, 0, null, null);
        }

        public int GetSystemMessageCount()
        {
            return _db.Count("DC_CORE_SYS_MESSAGE");
        }


        /// <summary>
        /// True when any stored application came from the given source.
        /// </summary>
        public bool Any(ApplicationSource source)
        {
            return _db.GetItems<DataApplication>().Any(da => da.Source == source);
        }
    }
}
