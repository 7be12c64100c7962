/*
 * Acceleration curves for an animation: constant speed, speeding up, slowing down, or speeding up
 * then slowing down.
 */
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public enum AnimationAccelerationType
    {
        Linear,
        Accelerate,
        Decelerate,
        AccelerateThenDecelerate
    }
}
