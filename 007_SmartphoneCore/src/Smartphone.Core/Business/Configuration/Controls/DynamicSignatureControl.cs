/*
 * Describes a signature control with an optional watermark image, a condition attached to it, and
 * a custom height that is 0 unless set.
 */
namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicSignatureControl : DynamicControl
    {
        public DynamicSignatureControl() : base()
        {
            ControlType = DynamicControlType.Signature;
        }
        public DynamicImageControl Watermark { get; set; }
        public ICondition WatermarkCondition { get; set; }
        public int CustomHeight { get; set; }
    }
}
