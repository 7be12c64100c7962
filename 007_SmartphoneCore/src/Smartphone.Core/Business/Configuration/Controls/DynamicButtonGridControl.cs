/*
 * Describes a button grid control that hosts other controls. The constructor fixes its control
 * type and starts an empty inner-control list, so hosts can iterate it without a null check. The
 * remaining members are width and layout flags.
 */
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicButtonGridControl : DynamicControl, IControlHost
    {
        public List<IValueControl> InnerControls { get; set; }
        public DynamicButtonGridControl()
        {
            ControlType = DynamicControlType.ButtonGrid;
            InnerControls = new List<IValueControl>();
        }

        public int Width { get; set; }
        public bool TextBelow { get; set; }
        public bool AlwaysShowText { get; set; }
        public bool RemoveTopPadding { get; set; }
    }
}
