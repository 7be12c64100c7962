/*
 * A control with a settable horizontal alignment; Centre and Center are the same value.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public interface IAlignmentControl
    {
        LayoutAlignment Alignment { get; set; }
    }
}
