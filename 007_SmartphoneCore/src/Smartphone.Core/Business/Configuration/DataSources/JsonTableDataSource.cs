using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.DataSources
{
    /// <summary>
    /// Picker options read from a database entity through IDatabase.GetAllJson, filtered by
    /// Condition and ordered by Sort.
    /// </summary>
    public class JsonTableDataSource : PickerDataSource
    {
        #region Properties
        public string EntityName { get; set; }
        public string DisplayProperty { get; set; }
        public string IdProperty { get; set; }
        public ICondition Condition { get; set; }

        public List<DynamicListSort> Sort { get; set; }

        #endregion

        #region Fields
        private List<JsonListEntry> entries;
        #endregion

        #region Private Methods

        public override IEnumerable<object> GetData()
        {           
            var db = ServiceRegistry.RequireService<Smartphone.Core.DAL.IDatabase>();
            // Each row becomes a JsonListEntry keyed by IdProperty and shown by DisplayProperty. A
            // row that is not a JObject makes the cast throw. Every call re-queries and replaces
            // the cached list.
            entries = db.GetAllJson(EntityName, Condition, Sort, 0, null, null).Select(t => new JsonListEntry { Id = t.Value<string>(IdProperty), Description = t.Value<string>(DisplayProperty), Data = (Newtonsoft.Json.Linq.JObject)t }).ToList();

            return entries;
        }

        [JsonIgnore]
        private IEnumerable<JsonListEntry> Entries
        {
            get
            {
                if (entries == null)
                {
                    GetData();
                }
                return entries;
            }
        }
        #endregion

        #region Public Methods


        /// <summary>
        /// Given a displayed string, return the stored object
        /// </summary>
        /// <param name="selected">The string shown to the user</param>
        /// <returns>The stored object associated with the shown string</returns>
        public override object GetValue(object selected)
        {

            // Only JsonListEntry items are accepted, because List hands out entries rather than
            // strings. A plain string gives null, and so does the placeholder.
            if (selected is JsonListEntry && ((JsonListEntry)selected).Description != DefaultValue)
            {
                return ((JsonListEntry)selected).Id;
            }
            return null;
        }

        /// <summary>
        /// Given a picker string, returns the stored JToken (not just the value)
        /// </summary>
        /// <param name="selected">The string shown to the user</param>
        /// <returns>The stored value associated with the shown string</returns>
        public override object GetObject(object selected)
        {
            var entry = selected as JsonListEntry;
            if (entry != null)
            {
                // The placeholder entry has null Data, so choosing it returns null.
                return entry.Data;
            }
            return null;
        }

        /// <summary>
        /// Given a description, returns the associated value
        /// </summary>
        /// <param name="description">The description to look for</param>
        /// <returns>The associated value</returns>
        public override object GetValueByDescription(string description)
        {
            if (description == DefaultValue)
                return null;

            var match = Entries.FirstOrDefault(t => t.Description == description);
            if (match != null)
            {
                return match.Id;
            }
            return null;
        }

        /// <summary>
        /// Given a description, returns the associated full object
        /// </summary>
        /// <param name="description">The description to look for</param>
        /// <returns>The associated object</returns>
        public override object GetByDescription(string description)
        {
            if (description == DefaultValue)
                return null;

            var match = Entries.FirstOrDefault(t => t.Description == description);
            if (match != null)
            {
                return match.Data;
            }
            return null;
        }

        /// <summary>
        /// Given a value, returns the index of the entry in which it appears.
        /// </summary>
        /// <param name="description">The value to look for</param>
        /// <returns>the index, or -1 if not found</returns>
        public override int GetIndexOfDescription(string description)
        {
            var match = Entries.FirstOrDefault(t => t.Description == description);
            if (match != null)
            {
                return Entries.ToList().IndexOf(match);
            }
            return -1;
        }

        /// <summary>
        /// The options as strings
        /// </summary>
        [JsonIgnore]
        public override IEnumerable<object> List
        {
            get
            {
                if (entries == null)
                {
                    GetData();
                }
                // Returns the entries themselves. Pickers display them through ToString, which
                // gives Description.
                return entries;
            }
        }

        /// <summary>
        /// Tries to add the default value into the entries
        /// </summary>
        public override void AddDefault()
        {
            // Id "0" marks the placeholder, so a list already starting with it is left alone, and
            // an empty result gets no placeholder. The insert goes into the cached list, and a
            // later GetData call drops it.
            if (Entries.Any() && Entries.First().Id != "0")
            {
                var jle  = new JsonListEntry();
                jle.Id = "0";
                jle.Description = DefaultValue;
                jle.Data = null;
                entries.Insert(0, jle);
            }
        }

        /// <summary>
        /// Given the value, returns the full object
        /// </summary>
        /// <param name="value">The value to look for</param>
        /// <returns>The associated object</returns>
        public override object GetByValue(object value)
        {
            // Compares against value.ToString(), so a numeric id matches its string form. For
            // example, 5 matches Id "5".
            var match = Entries.FirstOrDefault(i => i.Id == value.ToString());
            if (match != null)
            {
                return match;
            }
            return null;
        }

        #endregion
    }
}
