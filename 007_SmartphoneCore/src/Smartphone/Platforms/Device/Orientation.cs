/*
 * Reports the current orientation from the registered device info service, and falls back to
 * portrait when no such service is registered.
 */
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Device
{
  public static class Orientation
  {
    public static OrientationMode Current
    {
        get
        {
            var device = ServiceRegistry.RequestService<IDeviceInfoService>();
            return (device == null) ? OrientationMode.Portrait : device.OrientationMode;
        }
    }
  }
}
