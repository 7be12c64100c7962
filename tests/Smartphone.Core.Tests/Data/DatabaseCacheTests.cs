using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Xunit;

namespace Smartphone.Core.Tests.Data
{
    [Collection("ServiceRegistry")]
    public class DatabaseCacheTests
    {
        [Fact]
        public async Task CachedEntityIsServedFromTheCacheUntilTheDatabaseChangesIt()
        {
            using (var storage = new AppStorage())
            {
                // the application's configuration names Job as a cached entity
                storage.WriteApplicationFile(FilesystemConfigurationProviderTests.Application("Deliveries", DateTimeOffset.UtcNow));
                ServiceRegistry.RequireService<IFilesystemConfigurationProvider>().LoadConfiguration();
                ServiceRegistry.RequireService<IConfigurationManager>().UpdateApp(7);

                var db = new Database(() => new SQLiteDatabaseImplementation(Path.Combine(storage.Folder, "app.db3")));
                var jobs = new PersistenceInfo { EntityName = "Job", IdProperty = "Id" };
                await db.SaveJson(jobs, new JObject { ["Id"] = "1", ["Status"] = "New" });

                Assert.Equal("New", db.GetAllJson("Job", null)[0].Value<string>("Status"));

                // a change made under the database's feet is not seen while the entity is cached
                db.Implementation.Update(jobs, "1", new JObject { ["Id"] = "1", ["Status"] = "Done" }.ToString(), new List<string> { "Json" }, new List<object>());
                var cached = db.GetAllJson("Job", null);
                Assert.Equal("New", cached[0].Value<string>("Status"));

                // each caller gets its own copy of the cached items
                cached[0]["Status"] = "Changed by the caller";
                Assert.Equal("New", db.GetAllJson("Job", null)[0].Value<string>("Status"));

                // saving through the database expires the cache
                await db.SaveJson(jobs, new JObject { ["Id"] = "2", ["Status"] = "New" });
                var reread = db.GetAllJson("Job", null);
                Assert.Equal(2, reread.Count);
                Assert.Contains(reread, j => j.Value<string>("Status") == "Done");
                db.Close();
            }
        }
    }
}
