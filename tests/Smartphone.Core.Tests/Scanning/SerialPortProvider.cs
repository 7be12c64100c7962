using System;
using System.IO;
using System.Threading.Tasks;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Device.Scanning.Bluetooth;

namespace Smartphone.Core.Tests.Scanning
{
    /// <summary>
    /// A Bluetooth provider whose scanner connection is the given stream, as a paired scanner's serial port.
    /// </summary>
    public class SerialPortProvider : IBluetoothProvider
    {
        private readonly Stream _stream;

        public SerialPortProvider(Stream stream) => _stream = stream;

        public Stream GetStream(DeviceType deviceType) => _stream;
        public void CloseConnection(DeviceType deviceType) { }
        public BluetoothDevice GetCurrentDevice(DeviceType deviceType) => null;
        public Task<BluetoothDevice[]> FindDevices(Action<BluetoothDevice> callback = null) => Task.FromResult(new BluetoothDevice[0]);
        public bool SetActiveDevice(BluetoothDevice device) => false;
        public bool SetPairedDevice(BluetoothDevice device) => false;
        public void Listen() { }
    }
}
