/*
 * Supplies picker options from a list of label groups, each group holding labels for different
 * locales, and shows each group as the text DynamicControlHelpers.CurrentLabel picks from it.
 * Shown text doubles as the stored value, so GetValue, GetByValue and GetValueByDescription return
 * their input. GetObject and GetIndexOfDescription search the groups for a matching label.
 * AddDefault prepends a group holding one "*" label with the prompt text, which the value lookups
 * then map to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.DataSources
{
    public class LocalisedStringListDataSource : PickerDataSource
    {
        public List<List<DynamicControlLabel>> Data { get; set; }
        public override IEnumerable<object> GetData()
        {
            foreach (List<DynamicControlLabel> li in Data)
            {
                yield return DynamicControlHelpers.CurrentLabel(li);
            }
        }

       
        public override object GetValue(object selected)
        {
            // The prompt is not a real choice, so it maps to null; any other text is itself the
            // stored value.
            if (selected.ToString().Equals(DefaultValue))
                return null;

            return selected;
        }

     
       
        public override object GetObject(object selected)
        {

            ILocaleRetriever ilr = ServiceRegistry.RequestService<ILocaleRetriever>();
            foreach(List<DynamicControlLabel> li in Data)
            {
                // Prefers the label for the current locale id; a group matches only if that
                // label's text equals the selected string.
                var match = li.FirstOrDefault(sd => sd.LCID == ilr.LocaleId && sd.LabelText == selected.ToString());
                if(match == null)
                {
                    // Falls back to the "*" label, so the prompt group added by AddDefault can
                    // still be found.
                    match = li.FirstOrDefault(sd => sd.LCID == "*" && sd.LabelText == selected.ToString());
                }
                if (match != null)
                {
                    return match;
                }
            }
            return null;

        }
        public override void AddDefault()
        {
            // Prepends the prompt once: an empty list, or one whose first group already shows the
            // prompt, is left alone.
            if (Data.Any() && DynamicControlHelpers.CurrentLabel(Data.First()) != DefaultValue)
            {
                Data.Insert(0, new List<DynamicControlLabel> { new DynamicControlLabel { LCID="*", LabelText = DefaultValue } });
            }
        }

        
        public override object GetByValue(object value)
        {
            return value;
        }

        public override object GetValueByDescription(string description)
        {
            if (description == DefaultValue)
                return null;

            return description;
        }

        public override object GetByDescription(string description)
        {
            if (description == DefaultValue)
                return null;

            return GetObject(description);
        }

        public override int GetIndexOfDescription(string description)
        {       
            foreach (List<DynamicControlLabel> li in Data)
            {
                // Matches label text in any locale, not only the current one; e.g. with groups
                // [["Red"], ["Blue"]], the description "Blue" returns 1.
                if (li.Any(sd => sd.LabelText == description))
                {
                    return Data.IndexOf(li);
                }
            }
            return -1;
        }

        
        [JsonIgnore]
        public override IEnumerable<object> List
        {
            get { return Data.Select(d => DynamicControlHelpers.CurrentLabel(d)); }
        }
    }
}
