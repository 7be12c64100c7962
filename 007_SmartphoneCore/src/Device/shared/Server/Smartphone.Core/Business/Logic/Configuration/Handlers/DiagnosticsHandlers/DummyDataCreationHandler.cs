/*
 * Fills a table with generated test records. DummyDataDefinition.Generate builds one JObject per
 * index from 0 to RecordCount - 1, and the handler saves the whole array through IDatabase, either
 * in bulk or with SaveJson. With no database registered it reports failure without generating
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public class DummyDataCreationHandler : SharedActionHandler
    {
        /// <summary>
        /// Tells the database where the generated records are saved.
        /// </summary>
        public PersistenceInfo PersistanceInfo { get; set; }

        public DummyDataDefinition ObjectDefinition { get; set; }

        /// <summary>
        /// Selects BulkInsert instead of SaveJson; both receive the same array.
        /// </summary>
        public bool UseBulkInsert { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var database = ServiceRegistry.RequestService<IDatabase>();
            if (null == database)
            {
                return false;
            }

            var generated = new JArray();
            // A RecordCount of zero or less produces an empty array, which is still passed to the
            // database.
            for (var i = 0; i < ObjectDefinition.RecordCount; i++)
            {
                generated.Add(ObjectDefinition.Generate(context, i));
            }

            if (UseBulkInsert)
            {
                await database.BulkInsert(PersistanceInfo, generated);
            }
            else
            {
                await database.SaveJson(PersistanceInfo, generated);
            }

            return true;
        }
    }

    /// <summary>
    /// Describes one kind of dummy record as three lists of field rules, applied in a fixed order
    /// by Generate.
    /// </summary>
    public class DummyDataDefinition
    {
        public int RecordCount { get; set; }

        /// <summary>
        /// Named value lists; the record at index i takes element i of a list.
        /// </summary>
        public Dictionary<string, List<object>> DataSources { get; set; }

        public List<Tuple<string, IPropertyGenerator>> GeneratedFields { get; set; }

        /// <summary>
        /// Pairs of field name and data source name.
        /// </summary>
        public List<Tuple<string, string>> DataSourceFields { get; set; }

        /// <summary>
        /// Pairs of field name and day offset from the current UTC time.
        /// </summary>
        public List<Tuple<string, int>> DateTimeAdjustedFields { get; set; }

        /// <summary>
        /// Every collection starts empty, so Generate can loop over any list the configuration
        /// leaves out.
        /// </summary>
        public DummyDataDefinition()
        {
            DataSources = new Dictionary<string, List<object>>();
            GeneratedFields = new List<Tuple<string, IPropertyGenerator>>();
            DataSourceFields = new List<Tuple<string, string>>();
            DateTimeAdjustedFields = new List<Tuple<string, int>>();
        }

        /// <summary>
        /// Fields are written in the order generated, then data-source, then date, so a later rule
        /// overwrites an earlier one with the same field name.
        /// </summary>
        public JObject Generate(EvaluationContext context, int index)
        {
            var jObject = new JObject();
            foreach (var property in GeneratedFields)
            {
                // Generators are evaluated again for every record, so each record can get a fresh
                // value; a null result leaves the field out.
                var value = context.GetValue(property.Item2);
                if (null != value)
                {
                    jObject[property.Item1] = JToken.FromObject(value);
                }
            }

            foreach (var property in DataSourceFields)
            {
                object value = null;
                // A missing source name or an index past the end of the list leaves the field out.
                // For example, with "names" holding [a, b] and RecordCount 3, records 0 and 1 get
                // a and b, and record 2 has no such field.
                var source = DataSources.ContainsKey(property.Item2) ? DataSources[property.Item2] : null;
                if (null != source && index < source.Count)
                {
                    value = source[index];
                }

                if (null != value)
                {
                    jObject[property.Item1] = JToken.FromObject(value);
                }
            }

            foreach (var property in DateTimeAdjustedFields)
            {
                // UtcNow is read again for each field and record, so timestamps in one batch can
                // differ slightly.
                var newDT = DateTimeOffset.UtcNow;
                if (0 != property.Item2)
                {
                    // The offset is in whole days and may be negative; for example, 2 gives now
                    // plus 48 hours, and -1 gives yesterday.
                    newDT += new TimeSpan(property.Item2, 0, 0, 0);
                }

                jObject[property.Item1] = JToken.FromObject(newDT);
            }

            return jObject;
        }
    }
}
