/*
 * Manages Bluetooth devices per DeviceType: discover devices with an optional callback, choose the
 * active or paired device, then get a stream to it or close the connection.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Smartphone.Core.Device.Scanning.Bluetooth
{
    public interface IBluetoothProvider
    {
        void CloseConnection(DeviceType deviceType);
        Stream GetStream(DeviceType deviceType);
        BluetoothDevice GetCurrentDevice(DeviceType deviceType);
        Task<BluetoothDevice[]> FindDevices(Action<BluetoothDevice> callback = null);
        Boolean SetActiveDevice(BluetoothDevice device);
        Boolean SetPairedDevice(BluetoothDevice device);
        void Listen();      
    }
}
