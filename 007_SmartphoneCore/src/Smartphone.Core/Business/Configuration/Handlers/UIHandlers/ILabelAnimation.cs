/*
 * Settings for a label animation: its acceleration curve and a duration held as a double.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public interface ILabelAnimation
    {
        AnimationAccelerationType AccelerationType { get; set; }
        double Duration { get; set; }
    }
}
