/*
 * Describes a checkbox control on a layout, adding only the box and tick colours to the common
 * control definition.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{

    public class LayoutCheckboxDefinition : LayoutControlDefinition
    {
        public override LayoutControlType Type { get { return LayoutControlType.Checkbox; } }
        public string BoxColor { get; set; }
        public string TickColor { get; set; }
    }
}
