using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.DataSources
{
    /// <summary>
    /// Dynamically populates a picker's items from a JArray held in the form's property bag.
    /// Think of it as a "repositoryless" JsonTableDataSource
    /// </summary>
    public class JArrayDataSource : PickerDataSource
    {
        #region Properties

        /// <summary>
        /// The name of the JArray that will populate this picker
        /// </summary>
        public string ListProperty { get; set; }

        /// <summary>
        /// The name of the property inside the JArray with what will be stored
        /// </summary>
        public string ValueProperty { get; set; }

        /// <summary>
        /// The name of the property inside the JArray with what will be displayed
        /// </summary>
        public string DescriptionProperty { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Cached options, filled by GetData and reused by every lookup until GetData runs again.
        /// </summary>
        private JArray entries;

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets an enumerator with the picker's options
        /// </summary>
        /// <returns>The picker's options</returns>
        public override IEnumerable<object> GetData()
        {
            // Re-reads the array from the form's property bag on every call. When the bag is null,
            // entries keeps whatever it held before, which can still be null.
            var vm = ServiceRegistry.RequireService<IDynamicFormViewModelShared>();
            var propertyBag = vm.PropertyBag;
            if (propertyBag != null)
            {
                entries = propertyBag[ListProperty] as JArray;
                // A missing or non-array property yields an empty array, so lookups find nothing
                // instead of failing.
                if (entries == null)
                {
                    entries = new JArray();
                }
            }
                        
            return entries;
        }

        [JsonIgnore]
        private JArray Entries
        {
            get
            {
                // Loads on first use only. After that, changes to the property bag are picked up
                // only when GetData is called again.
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
            if (Entries == null)
                return null;

            var match = Entries.FirstOrDefault(i => i.Value<string>(DescriptionProperty) == selected.ToString());
            // A match on the placeholder text still returns null, so choosing the default stores
            // nothing.
            if (match != null && !selected.Equals(DefaultValue))
            {
                return match.Value<string>(ValueProperty);
            }
            return null;
        }

        /// <summary>
        /// Tries to add the default value into the entries
        /// </summary>
        public override void AddDefault()
        {
            // Skips an empty list and a list whose first item is already the placeholder, so
            // repeated calls add it only once.
            if (Entries.Any() && Entries.First.Value<string>(DescriptionProperty) != DefaultValue)
            {
                JObject newObject = new JObject();
                // When value and description share a property name, only the description is
                // written, so the placeholder's stored value is its own text.
                if (!this.ValueProperty.Equals(this.DescriptionProperty))
                {
                    // The placeholder's value is 0. GetValue and GetValueByDescription still
                    // return null for it because they check the text first.
                    newObject.Add(this.ValueProperty, 0);
                }
                newObject.Add(this.DescriptionProperty, DefaultValue);
                // The insert goes into a new JArray, so the array held in the property bag is not
                // changed. The next GetData call drops the placeholder again.
                entries = new JArray(Entries);
                entries.Insert(0, newObject);
            }
        }

        /// <summary>
        /// The options as strings
        /// </summary>
        [JsonIgnore]
        public override IEnumerable<object> List
        {
            get
            {
                if (Entries == null)
                    return null;
                
                // Display text comes from DescriptionProperty. An item without that property
                // yields null.
                return Entries.Select(s => s.Value<string>(DescriptionProperty));
            }
        }

        /// <summary>
        /// Given a picker string, returns the stored JToken (not just the value)
        /// </summary>
        /// <param name="selected">The string shown to the user</param>
        /// <returns>The stored value associated with the shown string</returns>
        public override object GetObject(object selected)
        {
            if (selected == null || string.IsNullOrEmpty(selected.ToString()))
                return null;

            var match = Entries.FirstOrDefault(i => i.Value<string>(DescriptionProperty) == selected.ToString());
            if (match != null)
            {
                return match;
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

            var match = Entries.FirstOrDefault(t => t.Value<string>(DescriptionProperty) == description);
            if (match != null)
            {
                return match.Value<string>(ValueProperty);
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

            var match = Entries.FirstOrDefault(t => t.Value<string>(DescriptionProperty) == description);
            if (match != null)
            {
                return match;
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
            var match = Entries.FirstOrDefault(t => t.Value<string>(DescriptionProperty) == description);
            if (match != null)
            {
                // Gives the index of the first item with this description. Later duplicates are
                // never reported.
                return Entries.ToList().IndexOf(match);
            }
            return -1;
        }

        /// <summary>
        /// Given the value, returns the full object
        /// </summary>
        /// <param name="value">The value to look for</param>
        /// <returns>The associated object</returns>
        public override object GetByValue(object value)
        {
            var match = Entries.FirstOrDefault(i => i.Value<string>(ValueProperty) == value.ToString());
            if (match != null)
            {
                // Returns the matching item's description text rather than the item.
                return match.Value<string>(DescriptionProperty);
            }
            return null;
        }

        #endregion
    }
}
