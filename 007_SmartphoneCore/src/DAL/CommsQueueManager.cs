/*
 * Keeps the outgoing message queue in a SQLite database with two tables: CommsMessage for messages
 * waiting to send and BackupMessage for parked ones. Each message added through AddItem is also
 * written as a JSON file beside the database, named by tick count. Those files let the queue be
 * rebuilt when it is reset or when an insert fails to raise the row count. Parking moves a message
 * into the backup table and deletes its file; unparking moves it back and rewrites the file.
 * Database access is serialised on one static lock shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.IO;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using Smartphone.Core.Business;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Business.Configuration.Handlers;
using DiagnosticsHandlers = Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;

namespace Smartphone.Core.DAL
{
    public class CommsQueueManager
    {
        private SQLiteConnection _db;
        private static readonly object syncObject = new object();
        private string _path;
        private string _backupPath;

        public CommsQueueManager(string path)
        {
            _path = path;
            // The backup JSON files live in the database's own directory, where rebuilds collect
            // them with the *.json pattern.
            _backupPath = Path.GetDirectoryName(path);
            _db = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache, true);
            // CreateTable creates a missing table and leaves an existing one, so reopening an
            // existing queue keeps its rows.
            _db.CreateTable(typeof(CommsMessage));
            _db.CreateTable(typeof(BackupMessage));
        }

        public void Close()
        {
            if (_db != null)
            {
                _db.Close();
                _db.Dispose();
            }
        }

        /// <summary>
        /// Deletes and recreates the database file, then reinserts every CommsMessage that
        /// deserializes from the backup files, skipping failures silently. Parked messages are not
        /// restored, because parking deleted their files.
        /// </summary>
        public void Reset()
        {
            var store = ServiceRegistry.RequestService<IStorageProvider>();
            var creator = ServiceRegistry.RequestService<IDatabaseCreator>();

            if (creator != null && store != null)
            {
                lock (syncObject)
                {
                    // The database path is resolved through IDatabaseCreator from the connection's
                    // DatabasePath while the closed connection still exists, and the file is
                    // deleted before the connection is rebuilt.
                    _db.Close();

                    var filename = creator.GetDatabasePath(_db.DatabasePath);
                    ServiceRegistry.RequireService<IStorageProvider>().DeleteFile(filename, false, true);
                    _db.Dispose();
                    _db = new SQLiteConnection(_path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache, true);
                    _db.CreateTable(typeof(CommsMessage));
                    _db.CreateTable(typeof(BackupMessage));

                    foreach (var file in store.GetFileData(_backupPath, "*.json"))
                    {
                        try
                        {
                            var msg = file.DeserializeJsonString<CommsMessage>();

                            if (msg != null)
                            {
                                _db.Insert(msg);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Inserts the message, writes its JSON backup outside the lock, and compares row counts
        /// taken inside the lock to detect an insert that did not land. If the count did not grow,
        /// the database is rebuilt from the JSON files. By then those files include this message's
        /// own file, so the message is recovered too.
        /// </summary>
        public void AddItem(CommsMessage message)
        {
            // BackupFile is set before the insert, so the stored row records the file name that
            // DeleteItem and ParkMessage later use to delete the copy.
            var fileName = $"{DateTime.Now.Ticks}.json";
            message.BackupFile = fileName;
            var queuedCountBefore = 0;
            var queuedCountAfter = 0;

            lock (syncObject)
            {
                queuedCountBefore = _db.Table<CommsMessage>().Count();
                _db.Insert(message);
                queuedCountAfter = _db.Table<CommsMessage>().Count();
            }

            var storage = ServiceRegistry.RequestService<IStorageProvider>();

            if (storage != null)
            {
                storage.SaveFile(Path.Combine(_backupPath, fileName), message.SerializeToJsonString());
            }

            // The counts are compared rather than trusting the insert: for example, 5 rows before
            // and 5 after starts recovery.
            if (queuedCountAfter <= queuedCountBefore)
            {
                var logger = ServiceRegistry.RequestService<ILoggingHandler>();

                logger?.LogMessage(DiagnosticsHandlers.LoggingLevel.Error, "Comms queue error detected - recreating message queue");

                var creator = ServiceRegistry.RequestService<IDatabaseCreator>();

                if (creator != null)
                {
                    lock (syncObject)
                    {
                        _db.Close();

                        var filename = creator.GetDatabasePath(_db.DatabasePath);
                        ServiceRegistry.RequireService<IStorageProvider>().DeleteFile(filename, false, true);
                        _db.Dispose();
                        _db = new SQLiteConnection(_path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache, true);
                        _db.CreateTable(typeof(CommsMessage));
                        _db.CreateTable(typeof(BackupMessage));

                        if (storage != null)
                        {
                            foreach (var file in storage.GetFileData(_backupPath, "*.json"))
                            {
                                try
                                {
                                    var msg = file.DeserializeJsonString<CommsMessage>();

                                    if (msg != null)
                                    {
                                        _db.Insert(msg);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the message into BackupMessage, and only if that table grew by exactly one row
        /// does it remove the message from the live queue and delete its JSON file. A failed copy
        /// therefore leaves the message queued.
        /// </summary>
        public void ParkMessage(CommsMessage message)
        {
            lock (syncObject)
            {
                var beforeCount = _db.Table<BackupMessage>().Count();
                _db.Insert(new BackupMessage(message));
                var afterCount = _db.Table<BackupMessage>().Count();

                if (afterCount == beforeCount + 1)
                {
                    _db.Delete<CommsMessage>(message.Id);

                    if (!String.IsNullOrEmpty(message.BackupFile))
                    {
                        ServiceRegistry.RequestService<IStorageProvider>().DeleteFile(Path.Combine(_backupPath, message.BackupFile), false, true);
                    }

                    var logger = ServiceRegistry.RequestService<ILoggingHandler>();

                    logger?.LogMessage(DiagnosticsHandlers.LoggingLevel.Information, $"Parking message to {message.Uri} for {message.UserName}");
                }
            }
        }

        /// <summary>
        /// Moves parked messages back into the live queue, oldest BackupTime first, writing a JSON
        /// file for each under its BackupFile name. A backup row is deleted only when the live
        /// table grew by one. The background service is resumed after the lock is released.
        /// </summary>
        public void UnparkMessages()
        {
            List<BackupMessage> backups = null;

            lock (syncObject)
            {
                backups = _db.Table<BackupMessage>()?.ToList();

                if (backups != null)
                {
                    var logger = ServiceRegistry.RequestService<ILoggingHandler>();
                    var storage = ServiceRegistry.RequestService<IStorageProvider>();

                    foreach (var backup in backups.OrderBy(c => c.BackupTime))
                    {
                        var beforeCount = _db.Table<CommsMessage>().Count();
                        _db.Insert(backup.ToCommsMessage());
                        storage.SaveFile(Path.Combine(_backupPath, backup.BackupFile), backup.SerializeToJsonString());

                        var afterCount = _db.Table<CommsMessage>().Count();


                        if (afterCount == beforeCount + 1)
                        {
                            _db.Delete(backup);
                        }

                        if (logger != null)
                        {
                            logger.LogMessage(DiagnosticsHandlers.LoggingLevel.Information, $"Unparking message to {backup.Uri} for {backup.UserName}");
                        }
                    }
                }
            }

            var backgroundService = ServiceRegistry.RequestService<IBackgroundService>();
            backgroundService?.Resume();
        }

        public void DeleteItem(CommsMessage message)
        {
            lock (syncObject)
            {
                _db.Delete<CommsMessage>(message.Id);
            }

            if (!String.IsNullOrEmpty(message.BackupFile))
            {
                ServiceRegistry.RequestService<IStorageProvider>().DeleteFile(Path.Combine(_backupPath,message.BackupFile), false, true);
            }
        }

        public bool HasParkedMessages()
        {
            lock (syncObject)
            {
                return _db.Table<BackupMessage>().Count() > 0;
            }
        }

        public IEnumerable<BackupMessage> GetParkedItems()
        {
            lock (syncObject)
            {
                // The table query is returned unevaluated, so its rows are read later, when the
                // caller enumerates it outside the lock.
                return _db.Table<BackupMessage>();
            }
        }

        public IEnumerable<CommsMessage> GetItems()
        {
            lock (syncObject)
            {
                return _db.Table<CommsMessage>();
            }
        }

        public int Count
        {
            get
            {
                lock (syncObject)
                {
                    return _db.Table<CommsMessage>().Count();
                }
            }
        }

        public void SaveList(IEnumerable<CommsMessage> messages)
        {
            lock (syncObject)
            {
                // These rows get no JSON backup files, so a rebuild does not recover them.
                _db.InsertAll(messages);
            }
        }
    }
}
