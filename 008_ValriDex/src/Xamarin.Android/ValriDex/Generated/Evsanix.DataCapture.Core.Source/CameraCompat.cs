namespace Evsanix.DataCapture.Core.Source
{
    /// <summary>
    /// Switches a camera without waiting for the result, as the one-argument Java call does.
    /// </summary>
    public static class CameraCompat
    {
        public static void SwitchToDesiredState(this Camera camera, FrameSourceState state) => camera.SwitchToDesiredStateInternal(state);
    }
}
