using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Represents a button that can only be pressed, no data can be stored anywhere.
    /// </summary>
    public class DynamicButtonControl : DynamicControl, IRefreshableControl
    {
        public DynamicButtonControl()
        {
            ControlType = DynamicControlType.Button;
        }

        /// <summary>
        /// Json representation of a DynamicActionData object, which represents the event performed when this button is pressed.
        /// </summary>
        public object ActionData { get; set; }

        /// <summary>
        /// Name of the image that will be displayed
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// Whether the image comes from the app source or has been downloaded from the network and is now present in the IsolatedStorage.
        /// </summary>
        public bool SourceImageFromIsolatedStorage { get; set; }

        /// <summary>
        /// Name of the image that will be displayed when the button is disabled
        /// </summary>
        public string DisabledImageName { get; set; }

        /// <summary>
        /// Name of the image that will be displayed when the button is pressed
        /// </summary>
        public string HighlightedImageName { get; set; }

        /// <summary>
        /// An image in PNG in base 64
        /// </summary>
        public string RawImage { get; set; }

        /// <summary>
        /// Used when no image has been found with the provided name.
        /// </summary>
        public string FallbackImage { get; set; }

        /// <summary>
        /// Indicates whether the button will display a vector graphic, defaulted to false
        /// </summary>
        public bool VectorGraphics { get; set; }

        /// <summary>
        /// Represents the vector graphic to show when VectorGraphics is enabled, as a unicode char.
        /// </summary>
        public string VectorText { get; set; }

        /// <summary>
        /// Represents the vector graphic font style to use when drawing the vector graph 
        /// </summary>
        public VectorFontStyle? VectorStyle { get; set; }

        /// <summary>
        /// Color that the Vector Graphic will have
        /// </summary>
        public List<Tuple<ICondition, string>> ForeColorConditions { get; set; }
               
        /// <summary>
        /// Indicates whether the button text should be shown in bold
        /// </summary>
        public List<Tuple<ICondition, FontWeight>> FontWeightConditions { get; set; }

        /// <summary>
        /// Color that of the background
        /// </summary>
        public List<Tuple<ICondition, string, string>> ButtonColorConditions { get; set; }

        /// <summary>
        /// Excluded from JSON. A button never holds a value, so it always reports not editable.
        /// </summary>
        [JsonIgnore]
        public override bool IsEditable
        {
            get { return false; }
        }

        #region Dependency Tracking

        /// <summary>
        /// Built once on first use and never rebuilt, so conditions or MetadataProperty changed
        /// afterwards are not reflected here.
        /// </summary>
        private HashSet<string> _dependencyProperties;

        /// <summary>
        /// Checks if a PropertyDependentCondition is dependent on the given property
        /// </summary>
        public bool RequiresRefresh(string propertyName)
        {
            if (_dependencyProperties == null)
            {
                BuildDependencyProperties();
            }

            // A null property name never requires a refresh.
            return propertyName != null && _dependencyProperties.Contains(propertyName);
        }

        /// <summary>
        /// Gets all of the dependency properties for this control
        /// </summary>
        public IEnumerable<string> GetDependencyProperties()
        {
            if (_dependencyProperties == null)
            {
                BuildDependencyProperties();
            }
            return _dependencyProperties;
        }

        private void BuildDependencyProperties()
        {
            // Names compare case-insensitively under the current culture, so "Total" and "total"
            // count as one dependency.
            var props = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
            // The control's own MetadataProperty is a dependency as well as every property its
            // conditions read.
            if (!string.IsNullOrEmpty(MetadataProperty))
            {
                props.Add(MetadataProperty);
            }
            // A null condition list, or a null condition inside one, adds nothing, so a button
            // without conditions depends only on MetadataProperty.
            ForeColorConditions?.ForEach(c =>
            {
                props.UnionWith(c.Item1?.GetDependencyProperties() ?? Array.Empty<string>());
            });
            ButtonColorConditions?.ForEach(c =>
            {
                props.UnionWith(c.Item1?.GetDependencyProperties() ?? Array.Empty<string>());
            });
            FontWeightConditions?.ForEach(c =>
            {
                props.UnionWith(c.Item1?.GetDependencyProperties() ?? Array.Empty<string>());
            });

            _dependencyProperties = props;
        }

        #endregion
    }
}
