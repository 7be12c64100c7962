using System;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    /// <summary>
    /// Describes a list of controls that can be viewed horizontally.
    /// </summary>
    public class LayoutHorizontalListDefinition : LayoutControlDefinition
    {
        /// <summary>
        /// Every item in the list is built from the one shared Layout.
        /// </summary>
        public override LayoutControlType Type { get { return LayoutControlType.HorizontalList; } }

        /// <summary>
        /// Gets or sets the layout to be used for each item in the list.
        /// </summary>
        public StackContainer Layout { get; set; }
    }
}
