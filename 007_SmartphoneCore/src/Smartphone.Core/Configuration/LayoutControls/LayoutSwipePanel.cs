/*
 * Swipe panel control whose content is laid out by a single stack container.
 */
using System;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public class LayoutSwipePanelDefinition : LayoutControlDefinition
    {
        public override LayoutControlType Type => LayoutControlType.SwipePanel;

        public StackContainer Layout { get; set; }
    }
}
