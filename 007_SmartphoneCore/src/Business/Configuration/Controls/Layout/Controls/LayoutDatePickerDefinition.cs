using System;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    /// <summary>
    /// Describes a control that allows users to select a date.
    /// </summary>
    public class LayoutDatePickerDefinition : LayoutControlDefinition
    {
        /// <summary>
        /// DateAdjustment is a plain int, so negative values are accepted. A null FontSize leaves
        /// the size unset.
        /// </summary>
        public override LayoutControlType Type { get { return LayoutControlType.DatePicker; } }

        /// <summary>
        /// Gets or sets the number of days to adjust the default date by.
        /// </summary>
        public int DateAdjustment { get; set; }

        /// <summary>
        /// Gets or sets the font size for the text display area.
        /// </summary>
        public int? FontSize { get; set; }
    }
}
