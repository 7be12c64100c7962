/*
 * Merges the entries of several picker sources into one list of distinct strings and maps picks
 * back to plain values. The list is built lazily on the first read of List, or by GetData, and
 * AddDefault can then put the default text in front. Every lookup method works on the strings
 * themselves, and the default text maps to null.
 */
using Newtonsoft.Json;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.DataSources
{
    public class AggregatedDataSource : PickerDataSource
    {
        /// <summary>
        /// Null until GetData runs; each GetData rebuilds it from scratch, which drops any default
        /// added earlier.
        /// </summary>
        private List<string> entries;

        public List<PickerDataSource> Sources { get; set; }

        public override IEnumerable<object> GetData()
        {
            entries = new List<string>();
            foreach (var source in Sources)
            {
                // Called before source.List is read, so sources that build their list lazily are
                // filled first.
                source.GetData();
                entries.AddRange(source.List.Select(v => (v is string) ? (string)v : v.ToString()).Cast<string>());
            }
            // Duplicates across sources collapse to one entry; for example, sources [A, B] and [B,
            // 3] yield A, B, 3.
            entries = entries.Distinct().ToList();
            return entries;
        }

        [JsonIgnore]
        private IEnumerable<string> Entries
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

        [JsonIgnore]
        public override IEnumerable<object> List => Entries;

        public override object GetValue(object selected)
        {
            if (selected.ToString() == DefaultValue)
            {
                return null;
            }

            return selected;
        }

        public override object GetObject(object selected) => selected;

        public override object GetByValue(object value)
        {
            return value.ToString();
        }

        public override object GetValueByDescription(string description)
        {
            if (description == DefaultValue)
            {
                return null;
            }
            return description;
        }

        public override object GetByDescription(string description)
        {
            if (description == DefaultValue)
            {
                return null;
            }
            return description;
        }

        public override int GetIndexOfDescription(string description)
        {
            return Entries.ToList().IndexOf(description);
        }

        public override void AddDefault()
        {
            // Skips empty lists and lists that already start with the default, so repeated calls
            // insert it only once.
            if (Entries.Any() && Entries.First() != DefaultValue)
            {
                entries.Insert(0, DefaultValue);
            }
        }
    }
}
