/*
 * Describes a stack panel that hosts other controls in a list the constructor starts empty.
 */
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicStackPanel : DynamicControl, IControlHost
    {
        public DynamicStackPanel()
        {
            ControlType = DynamicControlType.StackPanel;
            InnerControls = new List<IValueControl>();
        }

        public List<IValueControl> InnerControls { get; set; }
    }
}
