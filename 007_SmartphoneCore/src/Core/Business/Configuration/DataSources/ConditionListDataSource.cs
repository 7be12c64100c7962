/*
 * Offers a fixed list of id/label entries to a picker and hides entries whose condition is false.
 * Entries holds every entry, while List filters it on each read using a fresh default evaluation
 * context. Value lookups go through Id and description lookups go through the current label. The
 * default text, or a missing match, maps to null.
 */
using System.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.DataSources
{
    public class ConditionListDataSource : PickerDataSource
    {
        public List<ConditionListEntry> Entries { get; set; }

        public override IEnumerable<object> GetData()
        {
            return List;
        }

        public override object GetValue(object selected)
        {
            var entry = selected as ConditionListEntry;
            // An entry whose label equals the default text, such as the one AddDefault inserts,
            // yields no value.
            if (entry != null && entry.ToString() != DefaultValue)
            {
                return entry.Id;
            }

            return null;
        }

        public override object GetObject(object selected)
        {
            var entry = selected as ConditionListEntry;
            if (entry != null)
            {
                return entry;
            }

            return null;
        }

        public override void AddDefault()
        {
            // An Id of "0" at the front marks the default entry, so a second call adds nothing;
            // its label is stored under LCID "*".
            if (Entries.Any() && Entries.First().Id != "0")
            {
                var defaultEntry = new ConditionListEntry();
                defaultEntry.Id = "0";
                defaultEntry.Labels.Add(new DynamicControlLabel() { LCID = "*", LabelText = DefaultValue});
                Entries.Insert(0, defaultEntry);
            }
        }

        [JsonIgnore]
        public override IEnumerable<object> List
        {
            get
            {
                var context = EvaluationContext.Default();
                // The condition is re-evaluated on every read, so visibility follows the current
                // state; entries without a condition always show.
                return Entries.Where(e => e.Condition == null || context.Evaluate(e.Condition));
            }
        }

        public override object GetByValue(object value)
        {
            // Ids are compared as strings, and the search also covers hidden entries.
            var selectedValue = Entries.FirstOrDefault(e => e.Id.ToString() == value.ToString());
            if (selectedValue != null)
            {
                return selectedValue;
            }

            return null;
        }

        public override object GetValueByDescription(string description)
        {
            if (description == DefaultValue)
            {
                return null;
            }
            var selectedDescription = Entries.FirstOrDefault(t => t.Label == description);
            if (selectedDescription != null)
            {
                return selectedDescription.Id;
            }

            return null;
        }

        public override object GetByDescription(string description)
        {
            if (description == DefaultValue)
            {
                return null;
            }
            var selectedDescription = Entries.FirstOrDefault(t => t.Label == description);
            if (selectedDescription != null)
            {
                return selectedDescription;
            }

            return null;
        }

        public override int GetIndexOfDescription(string description)
        {
            var selectedDescription = Entries.FirstOrDefault(t => t.Label == description);
            if (selectedDescription != null)
            {
                // The entry is found among all entries but indexed within the visible List, so a
                // hidden match yields -1; with A visible, B hidden and C visible, C is at index 1.
                return List.ToList().IndexOf(selectedDescription);
            }

            return -1;
        }
    }
}
