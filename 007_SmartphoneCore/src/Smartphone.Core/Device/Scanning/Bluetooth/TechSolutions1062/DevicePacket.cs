/*
 * Byte-backed enums for device packets: a flags-style option and a set of command codes, each
 * fitting in one byte.
 */
using System;
namespace Smartphone.Core.Device.Scanning.Bluetooth.TechSolutions1062
{
    [Flags]
    public enum DevicePacketOptions : byte
    {
        ReadWrite = 0x80
    }

    public enum PacketCommand : byte
    {
        ReadVersion = 0x01,
        ReadSerialNumber = 0x04,
        SendAlert = 0x06,
        ReadTriggerConfig = 0xB0,
        ReadMode = 0xB1,
        ScannerState = 0xB4
    }
}
