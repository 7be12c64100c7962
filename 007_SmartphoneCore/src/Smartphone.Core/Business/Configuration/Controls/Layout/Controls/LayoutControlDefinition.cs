/*
 * Base for every control placed on a layout. It holds identity, localized labels, size constraints
 * and visibility or enabled conditions. Label picks the current entry from Labels. Metadata looks
 * up and caches the configuration property named by MetadataProperty.
 */
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Controls;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    /// <summary>
    /// Defines a control that appears on a layout.
    /// </summary>
    public abstract class LayoutControlDefinition : IValueControl
    {
        /// <summary>
        /// Cache for Metadata. It is filled only when the lookup returns non-null, so a failed
        /// lookup is retried on each access.
        /// </summary>
        private PropertyMetadata _metadata;
        public abstract LayoutControlType Type { get; }

        public string ControlName { get; set; }
        public string MetadataProperty { get; set; }
        public List<DynamicControlLabel> Labels { get; set; }

        public List<ILayoutControlConstraint> Constraints { get; set; }

        public ICondition VisibilityCondition { get; set; }
        public ICondition EnabledCondition { get; set; }

        public bool Invisible { get; set; }
        public bool Enabled { get; set; }
        public bool IsEditable { get; set; }
        public bool? SuppressInlineErrors { get; }

        public bool KeepHiddenValue { get; }
        public object DefaultHiddenValue { get; }
        public bool HasDefaultFocus { get; set; }

        public string ParentControlName { get; set; }

        [JsonIgnore]
        public string Label => Labels != null ? DynamicControlHelpers.CurrentLabel(Labels) : null;
        [JsonIgnore]
        public PropertyMetadata Metadata
        {
            get
            {
                if (_metadata == null)
                {
                    // Once cached, later changes to MetadataProperty do not change the result.
                    _metadata = Configuration.FindProperty(MetadataProperty);
                }
                return _metadata;
            }
        }

        /// <summary>
        /// Only plain labels are read-only. A badge label reports BadgeLabel as its Type, so
        /// CanEdit returns true for it.
        /// </summary>
        public bool CanEdit()
        {
            return Type != LayoutControlType.Label;
        }
    }
}
