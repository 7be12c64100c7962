/*
 * Describes a button strip control that hosts other controls. The constructor fixes its control
 * type and starts an empty inner-control list. The other members are display flags, one of them a
 * radio-button mode.
 */
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicButtonStripControl : DynamicControl, IControlHost
    {
        public List<IValueControl> InnerControls { get; set; }
        public DynamicButtonStripControl()
        {
            ControlType = DynamicControlType.ButtonStrip;
            InnerControls = new List<IValueControl>();
        }
        public bool TextBelow { get; set; }
        public bool AlwaysShowText { get; set; }
        public bool RadioButtonMode { get; set; }
        public bool RemoveTopPadding { get; set; }
    }
}
