/*
 * Exposes a single Start step for bringing up GPS.
 */
namespace Smartphone.Core.Device.Gps
{
    public interface IGpsInitialiser
    {
        void Start();
    }
}
