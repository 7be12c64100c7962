/*
 * Defines the members each picker source implements: GetData loads options, List exposes the shown
 * items, AddDefault prepends a prompt entry, and the lookups convert between shown text, stored
 * value, full object and index. It also resolves the prompt text that those lookups compare
 * against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.DataSources
{
    public abstract class PickerDataSource
    {
        public abstract IEnumerable<object> GetData();
        public abstract object GetValue(object selected);
        public abstract void AddDefault();
        public abstract IEnumerable<Object> List { get; }
        public abstract object GetObject(object selected);
        public abstract object GetByValue(object value);

        public abstract object GetValueByDescription(string description);
        public abstract object GetByDescription(string description);
        public abstract int GetIndexOfDescription(string description);

        /// <summary>
        /// Starts as the "*" text of the built-in prompt label, which DefaultValue treats as not
        /// customised.
        /// </summary>
        private string _defaultValue = AppMessages.PleaseSelectLabel.FirstOrDefault(l => l.LCID == "*").LabelText;
        public string DefaultValue
        {
            get
            {
                // Only a value set to something other than the built-in "*" text counts as custom;
                // it is shown through TranslatedDefaultValue when that is given, otherwise as set.
                if(_defaultValue != AppMessages.PleaseSelectLabel.FirstOrDefault(l => l.LCID == "*").LabelText)
                {                
                    return TranslatedDefaultValue == null ? _defaultValue : DynamicControlHelpers.CurrentLabel(TranslatedDefaultValue);
                }
                else
                {
                    // Not customised, so the built-in prompt is localised for the current locale.
                    return DynamicControlHelpers.CurrentLabel(AppMessages.PleaseSelectLabel);
                }
            }
            set
            {
                _defaultValue = value;
            }
        }
        public List<DynamicControlLabel> TranslatedDefaultValue { get; set; }
    }
}
