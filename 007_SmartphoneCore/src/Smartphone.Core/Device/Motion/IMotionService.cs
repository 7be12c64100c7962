/*
 * A pausable service that reports the device's MotionType and whether it is stationary;
 * BindProperties takes names for type, stationary and speed.
 */
using Smartphone.Core.Framework;

namespace Smartphone.Core.Device.Motion
{
    public interface IMotionService : IService
    {
        MotionType CurrentMotionType { get; }

        bool IsStationary { get; }

        void BindProperties(string type, string stationary, string speed);

        void Pause();

        void Resume();
    }
}
