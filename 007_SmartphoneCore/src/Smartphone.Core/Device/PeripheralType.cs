/*
 * Peripheral kinds; OnBoardScanner is the only member, so it is also the default.
 */
namespace Smartphone.Core.Device
{
    public enum PeripheralType
    {
        OnBoardScanner
    }
}
