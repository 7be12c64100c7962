/*
 * Keeps a last-modified timestamp and an integer id per entity name in an in-memory dictionary,
 * and writes each change straight to the table through the registered IDatabase service. The
 * dictionary is built from the table at construction and again on Reset. Getters read only memory
 * and return null or 0 for unknown names. Each save creates the record on first use and persists
 * it at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Contracts;
using Smartphone.Core.DAL;
using SQLite;

namespace Smartphone.Core.Framework
{
    public class LastModifiedTracker
        : ILastModifiedTracker
    {
        /// <summary>
        /// Each value is the record object loaded from or inserted into the table, so later saves
        /// update that same row.
        /// </summary>
        private Dictionary<string, LastModifiedInfo> _operationLastModifiedLookup;

        private object _lock = new object();

        /// <summary>
        /// Reads the table here, so IDatabase must be registered before the tracker is first
        /// created.
        /// </summary>
        public LastModifiedTracker()
        {
            LoadLastModifiedValues();
        }

        public DateTimeOffset? GetLastModified(string name)
        {
            LastModifiedInfo rec;
            if (_operationLastModifiedLookup.TryGetValue(name, out rec))
                return rec.LastModified;

            return default(DateTimeOffset?);
        }

        public DateTime? GetLastModifiedDateTime(string name)
        {
            LastModifiedInfo rec;
            if (_operationLastModifiedLookup.TryGetValue(name, out rec))
                return rec.LastModifiedDateTime;

            return default(DateTime?);
        }

        /// <summary>
        /// An unknown name returns 0, the same as a stored id of 0.
        /// </summary>
        public int GetLastModifiedId(string name)
        {
            LastModifiedInfo rec;
            if (_operationLastModifiedLookup.TryGetValue(name, out rec))
                return rec.LastModifiedId;

            return default(int);
        }

        /// <summary>
        /// Both timestamp overloads write LastModifiedUtcDateTime, so saving one replaces the
        /// other. An offset such as 10:00 +02:00 is stored as 08:00 UTC.
        /// </summary>
        public void SaveLastModified(string name, DateTimeOffset? offsetValue)
        {
            LastModifiedInfo rec;

            if (!_operationLastModifiedLookup.TryGetValue(name, out rec))
            {
                rec = new LastModifiedInfo() { EntityName = name };
                _operationLastModifiedLookup[name] = rec;
            }

            rec.LastModified = offsetValue;
            SaveRecord(rec);
        }

        /// <summary>
        /// An Id of 0 means the record has not been inserted yet, so it is created; any other Id is
        /// updated.
        /// </summary>
        private void SaveRecord(LastModifiedInfo rec)
        {
            var dal = ServiceRegistry.RequestService<IDatabase>();
            if (rec.Id == 0)
                dal.CreateItem(rec);
            else
                dal.SaveItem(rec);
        }

        /// <summary>
        /// The DateTime is stored with no Kind conversion, and GetLastModified later reads it as
        /// UTC.
        /// </summary>
        public void SaveLastModified(string name, DateTime? offsetValue)
        {
            LastModifiedInfo rec;
            if (!_operationLastModifiedLookup.TryGetValue(name, out rec))
            {
                rec = new LastModifiedInfo() { EntityName = name };
                _operationLastModifiedLookup[name] = rec;
            }

            rec.LastModifiedDateTime = offsetValue;
            SaveRecord(rec);
        }

        public void SaveLastModifiedId(string name, int lastModifiedId)
        {
            LastModifiedInfo rec;
            if (!_operationLastModifiedLookup.TryGetValue(name, out rec))
            {
                rec = new LastModifiedInfo() { EntityName = name };
                _operationLastModifiedLookup[name] = rec;
            }

            rec.LastModifiedId = lastModifiedId;
            SaveRecord(rec);
        }

        /// <summary>
        /// Removes the whole record, timestamp included, from both the lookup and the table; an
        /// unknown name does nothing.
        /// </summary>
        public void ClearLastModifiedId(string name)
        {
            if (_operationLastModifiedLookup.ContainsKey(name))
            {
                var rec = _operationLastModifiedLookup[name];
                _operationLastModifiedLookup.Remove(name);

                var dal = ServiceRegistry.RequestService<IDatabase>();
                dal.DeleteItem<LastModifiedInfo>(rec.Id);
            }
        }

        public void DeleteAll()
        {
            var dal = ServiceRegistry.RequestService<IDatabase>();
            dal.ClearItems<LastModifiedInfo>();
            _operationLastModifiedLookup.Clear();
        }

        /// <summary>
        /// Deletes every row, then saves each in-memory record again.
        /// </summary>
        public void Flush()
        {
            var dal = ServiceRegistry.RequestService<IDatabase>();
            dal.ClearItems<LastModifiedInfo>();

            dal.SaveItems(_operationLastModifiedLookup.Select(o => o.Value));
        }

        public void Reset()
        {
            LoadLastModifiedValues();
        }

        private void LoadLastModifiedValues()
        {
            var dal = ServiceRegistry.RequestService<IDatabase>();

            var storedRecords = dal.GetItems<LastModifiedInfo>().ToList();

            // Remove older duplicates if there are any
            foreach (var rec in storedRecords
                                    .GroupBy(lm => lm.EntityName)
                                    .Where(lm => lm.Count() > 1)
                                    .SelectMany(
                                        lm => lm.OrderByDescending(i => i.LastModified)
                                                .Skip(1)))
            {
                // GroupBy buffers the list on first enumeration, so removing from it inside this
                // loop is allowed. For each name the newest LastModified is kept, and a dated row
                // beats an undated one because null sorts last in descending order. Without this
                // step ToDictionary would throw on a repeated name. The older rows remain in the
                // table.
                storedRecords.Remove(rec);
            }

            // Add new records to lookup
            _operationLastModifiedLookup = storedRecords.ToDictionary(lm => lm.EntityName);
        }

        /// <summary>
        /// LastModified is ignored by the mapping and LastModifiedDateTime forwards to
        /// LastModifiedUtcDateTime, so one stored UTC value backs all three properties.
        /// </summary>
        public class LastModifiedInfo
            : IBusinessEntity
        {
            [PrimaryKey, AutoIncrement]
            public int Id { get; set; }

            public string EntityName { get; set; }

            public DateTime? LastModifiedUtcDateTime { get; set; }

            public int LastModifiedId { get; set; }

            public DateTime? LastModifiedDateTime
            {
                get { return LastModifiedUtcDateTime; }
                set { LastModifiedUtcDateTime = value; }
            }

            [Ignore]
            public DateTimeOffset? LastModified
            {
                get
                {
                    DateTimeOffset? offsetLastModified = null;

                    if (LastModifiedUtcDateTime != null)
                    {
                        // SpecifyKind labels the stored value as UTC without shifting it, so the
                        // offset is zero.
                        offsetLastModified = new DateTimeOffset(DateTime.SpecifyKind(LastModifiedUtcDateTime.Value, DateTimeKind.Utc));
                    }

                    return offsetLastModified;
                }
                set
                {
                    if (value != null)
                    {
                        // The value is converted to UTC first, so the original offset is not kept.
                        LastModifiedUtcDateTime = value.Value.UtcDateTime;
                    }
                    else
                    {
                        LastModifiedUtcDateTime = null;
                    }
                }
            }
        }
    }
}
