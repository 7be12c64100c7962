namespace Smartphone.Core.Device.Motion
{
    /// <summary>
    /// Motion that the device is moving in. Reported by the motion services.
    /// </summary>
    public enum MotionType
    {
        Walking,
        Running,
        Driving,
        Cycling,
        Unknown,
        Stationary,
        Vehicle = Driving,
        Bicycle = Cycling
    }
}
