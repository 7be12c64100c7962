/*
 * Describes a slider control whose Maximum defaults to 10 when configuration does not set it.
 */
namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicSliderControl : DynamicControl
    {
        public DynamicSliderControl() : base()
        {
            ControlType = DynamicControlType.Slider;
            Maximum = 10;
        }

        public int Maximum { get; set; }
    }
}
