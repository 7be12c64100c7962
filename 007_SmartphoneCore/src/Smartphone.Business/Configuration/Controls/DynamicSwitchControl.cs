using Smartphone.Core.Business.Configuration.Handlers;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Represents a checkbox.
    /// </summary>
    public class DynamicSwitchControl : DynamicControl
    {
        /// <summary>
        /// Sets the control type and a default label size. A caller that assigns FontSize
        /// afterwards replaces the default.
        /// </summary>
        public DynamicSwitchControl()
        {
            ControlType = DynamicControlType.CheckBox;
            // The base size of 24 passes through FontSizeHelper, so the stored value may differ
            // from 24.
            FontSize = FontSizeHelper.GetAdjustedSize(24f);
        }

        /// <summary>
        /// The size of the label font.
        /// </summary>
        public float FontSize { get; set; }

        /// <summary>
        /// Whether to use the button color for the selected state or not.
        /// </summary>
        public bool UseButtonColor { get; set; }

        /// <summary>
        /// List of yes button labels to "speed read" instead of the switch control
        /// </summary>
        public List<DynamicControlLabel> YesButtonText { get; set; }

        /// <summary>
        /// List of no button labels to "speed read" instead of the switch control
        /// </summary>
        public List<DynamicControlLabel> NoButtonText { get; set; }

        /// <summary>
        /// Use a tick mode instead of the toggle
        /// </summary>
        public bool UseTickMode { get; set; }
    }
}
