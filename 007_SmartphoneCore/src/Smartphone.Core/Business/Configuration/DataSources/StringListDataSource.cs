/*
 * Supplies picker options from a plain list of strings, where shown text, stored value and full
 * object are the same string. When DataSourceProperty is set, GetData replaces Data with the named
 * property bag entry; otherwise the configured Data is kept. GetObject, GetByValue,
 * GetValueByDescription and GetByDescription do not consult Data and echo their input, the last
 * two mapping the prompt to null.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.DataSources
{
    public class StringListDataSource : PickerDataSource
    {
        public List<string> Data { get; set; }
        public string DataSourceProperty { get; set; }
        public override IEnumerable<object> GetData()
        {

            if(!string.IsNullOrEmpty(DataSourceProperty))
            {
                var vm = ServiceRegistry.RequireService<IDynamicFormViewModelShared>();
                PropertyBag propertyBag = vm.PropertyBag;
                if (propertyBag != null)
                {
                    // A List<string> is taken as is; a JArray is converted element by element;
                    // anything else yields an empty list.
                    List<string> entries = propertyBag[DataSourceProperty] as List<string>;
                    if(entries != null)
                    {
                        Data = entries;
                    }
                    else
                    {
                        JArray jEntries = propertyBag[DataSourceProperty] as JArray;
                        if (jEntries != null)
                        {
                            Data = jEntries.Select(e => e.Value<string>()).ToList();
                        }
                        else
                        {
                            Data = new List<string>();
                        }
                    }
                }
            }
                        
            return Data;
        }

        public override object GetValue(object selected)
        {
            if (Data == null)
                return null;

            var match = Data.FirstOrDefault(i => i == selected.ToString());
            // Requires the text to be in the list and not be the prompt; e.g. with Data [prompt,
            // "A"], selecting "A" returns "A" and selecting the prompt returns null.
            if (match != null && !selected.Equals(DefaultValue))
            {
                return match;
            }
            return null;
        }
        public override object GetObject(object selected)
        {
            return selected.ToString();
        }
        public override void AddDefault()
        {
            // Prepends the prompt once: a null or empty list, or one already starting with it, is
            // left alone.
            if (Data != null && Data.Any() && Data.First() != DefaultValue)
            {
                Data.Insert(0, DefaultValue);
            }
        }

        public override object GetByValue(object value)
        {
            return value.ToString();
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

            return description;
        }

        public override int GetIndexOfDescription(string description)
        {
            // Exact, case-sensitive match on list position; -1 when absent.
            return (Data.IndexOf(description));
        }


        [JsonIgnore]
        public override IEnumerable<object> List
        {
            // Does not call GetData, so it reflects whatever Data holds at the moment.
            get { return Data; }
        }
    }
}
