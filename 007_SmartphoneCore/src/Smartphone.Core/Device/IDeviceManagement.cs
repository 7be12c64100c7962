/*
 * Holds one device action, which dismisses the on-screen keyboard.
 */
namespace Smartphone.Core.Device
{
    public interface IDeviceManagement
    {
        void DismissKeyboard();
    }
}
