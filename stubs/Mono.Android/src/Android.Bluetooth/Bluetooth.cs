// Stand-in for Android.Bluetooth (Mono.Android): the phone's Bluetooth adapter, the devices the host runner puts in range (found by a discovery), and RFCOMM sockets whose far end the runner holds.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Bluetooth
{
    public enum Bond
    {
        None = 10,
        Bonded = 12,
    }

    [Register("android/bluetooth/BluetoothAdapter", DoNotGenerateAcw = true)]

    public sealed partial class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";

        private static readonly List<BluetoothDevice> InRange = new List<BluetoothDevice>();
        private static readonly BlockingCollection<BluetoothDevice> Incoming = new BlockingCollection<BluetoothDevice>();

        private BluetoothAdapter()
        {
        }

        internal BluetoothAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        /// <summary>Host input: puts a device in range of the phone (paired when bonded) and returns the stream of its far end: what the runner writes there the app reads from its socket, and what the app writes the runner reads.</summary>
        public static System.IO.Stream AddDevice(string name, string address, bool bonded)
        {
            var device = new BluetoothDevice(name, address, bonded ? Bond.Bonded : Bond.None);
            lock (InRange)
            {
                InRange.RemoveAll(d => string.Equals(d.Address, address, StringComparison.OrdinalIgnoreCase));
                InRange.Add(device);
            }

            return device.HostEnd;
        }

        /// <summary>Host input: the device with this address connects to the phone's listening socket (see ListenUsingInsecureRfcommWithServiceRecord).</summary>
        public static void ConnectIncoming(string address) => Incoming.Add(Find(address) ?? throw new ArgumentException("No device in range with address " + address));

        /// <summary>The devices in range, for the runner to report as found while IsDiscovering.</summary>
        public static IReadOnlyList<BluetoothDevice> DevicesInRange
        {
            get
            {
                lock (InRange)
                {
                    return InRange.ToArray();
                }
            }
        }

        public bool IsEnabled { get; private set; } = true;

        public bool IsDiscovering { get; private set; }

        public ICollection<BluetoothDevice> BondedDevices => DevicesInRange.Where(d => d.BondState == Bond.Bonded).ToList();

        public bool Enable()
        {
            IsEnabled = true;
            return true;
        }

        /// <summary>Looks for devices: each device in range is found, then the discovery finishes, both told by broadcasts as Android tells them.</summary>
        public bool StartDiscovery()
        {
            IsDiscovering = IsEnabled;
            if (IsEnabled)
            {
                Android.App.ActivityHost.Current.Post(Discover, 0);
            }
            return IsEnabled;
        }

        private void Discover()
        {
            var context = Android.App.Application.Context;
            foreach (var device in DevicesInRange)
            {
                Android.App.ActivityHost.Current.SendBroadcast(context, new Android.Content.Intent(BluetoothDevice.ActionFound).PutExtra(BluetoothDevice.ExtraDevice, device));
            }
            IsDiscovering = false;
            Android.App.ActivityHost.Current.SendBroadcast(context, new Android.Content.Intent(ActionDiscoveryFinished));
        }

        public bool CancelDiscovery()
        {
            IsDiscovering = false;
            return true;
        }

        public BluetoothDevice GetRemoteDevice(string address) => Find(address) ?? new BluetoothDevice(null, address.ToUpperInvariant(), Bond.None);

        public BluetoothServerSocket ListenUsingInsecureRfcommWithServiceRecord(string name, Java.Util.UUID uuid) => new BluetoothServerSocket(Incoming);

        private static BluetoothDevice Find(string address) => DevicesInRange.FirstOrDefault(d => string.Equals(d.Address, address, StringComparison.OrdinalIgnoreCase));
    }

    public sealed partial class BluetoothDevice : Java.Lang.Object, Android.OS.IParcelable
    {
        public int DescribeContents() => 0;

        /// <summary>Bundles and intents keep parcelables by reference here, so nothing is flattened.</summary>
        public void WriteToParcel(Android.OS.Parcel dest, Android.OS.ParcelableWriteFlags flags)
        {
        }

        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";

        private readonly BytePipe _toApp = new BytePipe();
        private readonly BytePipe _fromApp = new BytePipe();

        internal BluetoothDevice(string name, string address, Bond bondState)
        {
            Name = name;
            Address = address;
            BondState = bondState;
            HostEnd = new PipeStream(_fromApp, _toApp);
        }

        internal System.IO.Stream HostEnd { get; }

        public string Name { get; }

        public string Address { get; }

        public Bond BondState { get; }

        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);

        /// <summary>Java's setPin (hidden before API 19, reached by reflection): the pin for pairing; the devices here take any.</summary>
        public bool SetPin(byte[] pin) => true;

        internal System.IO.Stream OpenAppEnd() => new PipeStream(_toApp, _fromApp);
    }

    public sealed partial class BluetoothSocket : Java.Lang.Object
    {
        private System.IO.Stream _stream;

        internal BluetoothSocket(BluetoothDevice remoteDevice)
        {
            RemoteDevice = remoteDevice;
        }

        public BluetoothDevice RemoteDevice { get; }

        public System.IO.Stream InputStream => _stream ?? throw new Java.IO.IOException("socket not connected");

        public System.IO.Stream OutputStream => _stream ?? throw new Java.IO.IOException("socket not connected");

        public void Connect()
        {
            if (!BluetoothAdapter.DevicesInRange.Contains(RemoteDevice))
            {
                throw new Java.IO.IOException("read failed, socket might closed or timeout");
            }

            _stream ??= RemoteDevice.OpenAppEnd();
        }

        public void Close()
        {
            _stream = null;
        }
    }

    public sealed partial class BluetoothServerSocket : Java.Lang.Object
    {
        private readonly BlockingCollection<BluetoothDevice> _incoming;

        internal BluetoothServerSocket(BlockingCollection<BluetoothDevice> incoming)
        {
            _incoming = incoming;
        }

        public BluetoothSocket Accept(int timeout)
        {
            if (!_incoming.TryTake(out var device, timeout))
            {
                throw new Java.IO.IOException("Connection timed out");
            }

            var socket = new BluetoothSocket(device);
            socket.Connect();
            return socket;
        }

        public void Close()
        {
        }
    }

    /// <summary>One direction of an RFCOMM link: bytes written wait until read.</summary>
    internal sealed class BytePipe
    {
        private readonly Queue<byte> _bytes = new Queue<byte>();

        public void Write(byte[] buffer, int offset, int count)
        {
            lock (_bytes)
            {
                for (var i = 0; i < count; i++)
                {
                    _bytes.Enqueue(buffer[offset + i]);
                }

                System.Threading.Monitor.PulseAll(_bytes);
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (_bytes)
            {
                while (_bytes.Count == 0)
                {
                    System.Threading.Monitor.Wait(_bytes);
                }

                var n = 0;
                while (n < count && _bytes.Count > 0)
                {
                    buffer[offset + n++] = _bytes.Dequeue();
                }

                return n;
            }
        }
    }

    internal sealed class PipeStream : System.IO.Stream
    {
        private readonly BytePipe _read;
        private readonly BytePipe _write;

        public PipeStream(BytePipe read, BytePipe write)
        {
            _read = read;
            _write = write;
        }

        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => true;

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count) => _read.Read(buffer, offset, count);

        public override void Write(byte[] buffer, int offset, int count) => _write.Write(buffer, offset, count);

        public override long Seek(long offset, System.IO.SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
