using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Base for all configured controls. Subclasses set ControlType in their own constructors,
    /// after this one has run.
    /// </summary>
    public class DynamicControl : IValueControl
    {
        private PropertyMetadata _metadata;

        /// <summary>
        /// Enabled and Invisible are left false here. Columns default to index 0 and width 100 in
        /// both orientations.
        /// </summary>
        public DynamicControl()
        {
            Labels = new List<DynamicControlLabel>();
            PanelLocation = PanelLocation.Top;
            ColumnIndex = 0;
            LandscapeColumnIndex = 0;
            ColumnWidth = 100;
            LandscapeColumnWidth = 100;
        }

        public DynamicControl(DynamicControlType controlType) : this()
        {
            ControlType = controlType;
        }

        public string ControlName { get; set; }

        public string MetadataProperty { get; set; }

        public DynamicControlType ControlType { get; set; }

        public List<DynamicControlLabel> Labels { get; set; }

        /// <summary>
        /// This gets the current label for the control based on the configured culture
        /// </summary>
        [JsonIgnore]
        public string Label => DynamicControlHelpers.CurrentLabel(Labels);

        public ICondition VisibilityCondition { get; set; }

        public ICondition EnabledCondition { get; set; }

        /// <summary>
        /// Placeholder for 'default' control visibility for conditional display
        /// </summary>
        public bool Invisible { get; set; }

        /// <summary>
        /// Placeholder for 'default' control enablement for conditional display
        /// </summary>
        public bool Enabled { get; set; }

        public bool HasDefaultFocus { get; set; }

        [JsonIgnore]
        public virtual bool IsEditable
        {
            get
            {
                switch (ControlType)
                {
                    case DynamicControlType.List:
                    case DynamicControlType.Label:
                    case DynamicControlType.Heading:                                        
                        return false;
                    default:
                        return true;
                }
            }
        }

        [JsonIgnore]
        public object Tag { get; set; }

        [JsonIgnore]
        public string CustomDescription { get; set; }

        /// <summary>
        /// By default controls are placed in the top section of the form
        /// </summary>
        public PanelLocation PanelLocation { get; set; }

        /// <summary>
        /// If the control is entirely dynamic (not backed by an actual board metadata property) we need to know what the parent control was for display and visibility check purposes (i.e. these controls can be repeated and dynamic)
        /// </summary>
        [JsonIgnore]
        public string ParentControlName { get; set; }

        /// <summary>
        /// Backing metadata property for the dynamic control (can be null when users are interacting with static views for things like preview channels)
        /// </summary>
        [JsonIgnore]
        public PropertyMetadata Metadata
        {
            get
            {
                if(_metadata == null)
                {
                    // A null result is not cached, so the lookup repeats on each read until it
                    // succeeds. Once a property is found it stays cached, even if MetadataProperty
                    // changes later.
                    _metadata = Configuration.FindProperty(MetadataProperty);
                }

                return _metadata;
            }
        }

        public Guid SetId { get; set; }

        /// <summary>
        /// When hidden, indicates whether to keep the last visible value or null it out
        /// </summary>
        public bool KeepHiddenValue { get; set; }

        public object DefaultHiddenValue { get; set; }

        public int ColumnIndex { get; set; }

        public int LandscapeColumnIndex { get; set; }

        public int ColumnWidth { get; set; }
        public int LandscapeColumnWidth { get; set; }

        public OrientationMode OrientationMode { get; set; }

        /// <summary>
        /// By default errors are displayed with the control however this can be suppressed from a control by control basis if an external error is to be used instead (or the error is displayed already via other means i.e. list selection)
        /// </summary>
        public bool? SuppressInlineErrors { get; set; }

        [JsonIgnore]
        public int RowControlCount { get; set; }

        [JsonIgnore]
        public int RowIndex { get; set; }

        public DynamicControlPadding Padding { get; set; }


        /// <summary>
        /// This indicates whether to include the control in a row count, such that if there is a group of controls within a row that have the IgnoreAutoBalance flag set to true, they
        /// would both count as one control.
        /// </summary>
        public bool IgnoreAutoBalance { get; set; }

        /// <summary>
        /// Unlike IsEditable, this counts List as editable and does not consult subclass overrides.
        /// </summary>
        public bool CanEdit()
        {
            return ControlType != DynamicControlType.Label &&
                             ControlType != DynamicControlType.Heading;
        }

        /// <summary>
        /// Identifies the control among the controls of its page: its name, and for a control repeated in a dynamic set, the set it belongs to.
        /// A control without a name (such as a spacer button in a strip) is identified by itself.
        /// </summary>
        public object GetId()
        {
            if (ControlName == null)
            {
                return this;
            }
            // Example: ControlName "Weight" with a non-empty SetId gives "Weight|" followed by the
            // Guid text, which keeps repeated set members distinct. An empty SetId gives just
            // "Weight".
            return SetId == Guid.Empty ? ControlName : ControlName + "|" + SetId;
        }
    }
}
