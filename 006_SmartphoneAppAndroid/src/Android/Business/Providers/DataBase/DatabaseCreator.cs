/*
 * Points the app at a new database file in the personal folder. It stops message services,
 * registers a fresh IDatabase, closes the old comms queue and registers a new queue database named
 * after the same file. Outgoing messages stored in the main database are then moved into the
 * queue.
 */
using System;
using System.IO;
using System.Linq;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Providers {
    public class DatabaseCreator : IDatabaseCreator {
        public void CreateApplicationDatabase(string dbName) {
            ServiceRegistry.RequestService<Core.SAL.IServerApi>()?.StopMessageServices();
            ServiceRegistry.RegisterService<IDatabase>(new Database(() =>
                new SQLiteDatabaseImplementation(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), dbName))));
            ServiceRegistry.RequestService<CommsQueueManager>()?.Close();
            // The queue file is derived from the database name; for example, "app.db3" gives
            // "appqueue.db3".
            var nameWithoutExtension = Path.GetFileNameWithoutExtension(dbName);
            ServiceRegistry.RegisterService(new CommsQueueManager(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), nameWithoutExtension + "queue.db3")));

            var db = ServiceRegistry.RequestService<IDatabase>();
            db.CheckLightViewUpdates();
            var commQueueManager = ServiceRegistry.RequestService<CommsQueueManager>();
            // port outgoing messages which have been saved by an offline session (i.e. if scan sessions where offline by the time of entering pickup records)
            if (db.Count<Core.Business.CommsMessage>() > 0 && commQueueManager.Count == 0) {
                var messages = db.GetItems<Core.Business.CommsMessage>();
                commQueueManager.SaveList(messages);
                db.ClearItems<Core.Business.CommsMessage>();
            }
        }

        public string GetDatabasePath(string databasePath) {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), databasePath);
        }
    }
}
