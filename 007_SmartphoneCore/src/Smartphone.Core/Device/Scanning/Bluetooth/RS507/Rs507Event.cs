/*
 * RS507 scanner event codes; Unknown is zero and so the default value.
 */
namespace Smartphone.Core.Device.Scanning.Bluetooth.RS507
{
    public enum Rs507Event
    {
        Unknown = 0,
        TriggerDown = 32,  //0x20,
        TriggerUp = 33, // 0x21        
    }
}
