/*
 * Describes a date picker control with an integer date adjustment and a font size that stays 0
 * unless set.
 */
namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicDateControl : DynamicControl
    {
        public DynamicDateControl()
        {
            ControlType = DynamicControlType.DatePicker;
        }
        public int DateAdjustment { get; set; }

        public float FontSize { get; set; }
    }
}
