/*
 * Manages Bluetooth links to peripherals, keeping one remote device and at most one open socket
 * per DeviceType. SetActiveDevice or SetPairedDevice chooses the device for a type and first
 * closes any earlier connection for it. GetStream then opens an RFCOMM socket on first use and
 * wraps its streams, and CloseConnection releases both the socket and the device. FindDevices runs
 * discovery through a broadcast receiver and finishes its task when discovery ends. Listen accepts
 * one incoming connection and installs it as the barcode device and the active scanner.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Java.Lang.Reflect;
using Java.Util;
using Smartphone.App.Android.Business.Android;
using Smartphone.App.Android.Business.Android.BroadcastReceivers;
using Smartphone.App.Android.Business.Android.Services;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Device.BluetoothScanner.RS507;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Device.Scanning.Bluetooth.SecretCode;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using BluetoothDevice = Smartphone.Core.Device.Scanning.Bluetooth.BluetoothDevice;

namespace Smartphone.App.Android.Business.Providers {
    public class AndroidBluetoothProvider : IBluetoothProvider {
        /// <summary>
        /// Remote device chosen for each type. GetStream can connect only for a type that has an
        /// entry here.
        /// </summary>
        private readonly ConcurrentDictionary<DeviceType, global::Android.Bluetooth.BluetoothDevice> _bluetoothDevices;
        /// <summary>
        /// Sockets that are already connected, filled by GetStream or Listen. An entry here makes
        /// later GetStream calls reuse the socket instead of connecting again.
        /// </summary>
        private readonly ConcurrentDictionary<DeviceType, BluetoothSocket> _bluetoothSockets;

        public AndroidBluetoothProvider() {
            _bluetoothSockets = new ConcurrentDictionary<DeviceType, BluetoothSocket>();
            _bluetoothDevices = new ConcurrentDictionary<DeviceType, global::Android.Bluetooth.BluetoothDevice>();
        }

        /// <summary>
        /// Closes the socket before its device is disposed. A type with no entries is skipped, so a
        /// second call for the same type does nothing.
        /// </summary>
        public void CloseConnection(DeviceType deviceType) {
            if (_bluetoothSockets.TryRemove(deviceType, out var socket)) {
                socket.Close();
                socket.Dispose();
            }

            if (_bluetoothDevices.TryRemove(deviceType, out var device)) {
                device.Dispose();
            }
        }

        /// <summary>
        /// Returns null when no device is set for the type. The lock covers the check-then-connect
        /// step, so concurrent callers for a type can't each open a socket; the blocking Connect
        /// runs while the lock is held. Each call returns a new CombindedStream over the same
        /// socket's streams.
        /// </summary>
        public Stream GetStream(DeviceType deviceType) {
            if (_bluetoothDevices.TryGetValue(deviceType, out var bt)) {
                lock (_bluetoothSockets) {
                    if (!_bluetoothSockets.TryGetValue(deviceType, out var bthSocket)) {
                        // Finds setPin(byte[]) by reflection; the empty byte array is built only
                        // to get the byte[] class for the lookup. The pin comes from DefaultPin of
                        // a core device built from the name and address, and it is set before
                        // connecting.
                        Method method = bt.Class.GetMethod("setPin", Java.Lang.Reflect.Array.NewInstance(Java.Lang.Byte.Type, 0).Class);
                        byte[] pin = new BluetoothDevice(bt.Name, bt.Address).DefaultPin;
                        method?.Invoke(bt, pin);

                        // Same service UUID that Listen advertises, so both sides of the link
                        // agree.
                        bthSocket = bt.CreateRfcommSocketToServiceRecord(UUID.FromString("00001101-0000-1000-8000-00805f9b34fb"));

                        bthSocket.Connect();
                        _bluetoothSockets[deviceType] = bthSocket;
                    }

                    return new CombindedStream(bthSocket.InputStream, bthSocket.OutputStream);
                }
            }

            return null;
        }

        public BluetoothDevice GetCurrentDevice(DeviceType deviceType) {
            BluetoothDevice bluetooth = null;

            if (_bluetoothDevices.TryGetValue(deviceType, out var bt))
                bluetooth = new BluetoothDevice(bt.Name, bt.Address);

            return bluetooth;
        }

        /// <summary>
        /// Completes with an empty array when there is no adapter or current activity, when the
        /// adapter can't be enabled, or when anything throws (logged as a warning). Otherwise the
        /// task completes when discovery finishes. Only named devices are collected, with no
        /// de-duplication, and the callback runs for each one as it is found.
        /// </summary>
        public Task<BluetoothDevice[]> FindDevices(Action<BluetoothDevice> callback = null) {
            try {
                var currentActivity = ApplicationState.Instance.CurrentActivity;
                BluetoothAdapter btAdapter = BluetoothAdapter.DefaultAdapter;

                if (btAdapter != null && currentActivity != null) {
                    if (!btAdapter.IsEnabled)
                        if (!btAdapter.Enable()) {
                            ServiceRegistry.RequestInstance<INotificationService>()?.ShowNotification(new Core.Business.Configuration.Controls.DynamicControlMessage { Message = Core.Business.Configuration.DynamicControlHelpers.CurrentLabel(AppMessages.BlueToothErrorLabel) });
                            return Task.FromResult(new BluetoothDevice[0]);
                        }

                    var devices = new System.Collections.Generic.List<BluetoothDevice>();
                    var completion = new TaskCompletionSource<BluetoothDevice[]>();

                    var discoveryReceiver = new BluetoothDiscoveryReceiver();
                    discoveryReceiver.DeviceFound += (sender, args) => {
                        if (string.IsNullOrEmpty(args.DeviceName) == false) {
                            var info = new BluetoothDevice(args.DeviceName, args.Address);
                            devices.Add(info);
                            callback?.Invoke(info);
                        }
                    };

                    discoveryReceiver.SearchComplete += (sender, args) => {
                        currentActivity.UnregisterReceiver(discoveryReceiver);
                        completion.TrySetResult(devices.ToArray());
                    };

                    // Cancels any running scan so that StartDiscovery begins a fresh one.
                    if (btAdapter.IsDiscovering) {
                        btAdapter.CancelDiscovery();
                    }

                    var filter = new IntentFilter();
                    filter.AddAction(global::Android.Bluetooth.BluetoothDevice.ActionFound);
                    filter.AddAction(BluetoothAdapter.ActionDiscoveryFinished);
                    // The receiver is registered before discovery starts, so early results aren't
                    // missed.
                    currentActivity.RegisterReceiver(discoveryReceiver, filter);

                    // If discovery can't start, the task completes at once with whatever was
                    // collected. TrySetResult lets this path and SearchComplete both run without
                    // throwing.
                    if (!btAdapter.StartDiscovery()) {
                        currentActivity.UnregisterReceiver(discoveryReceiver);
                        completion.TrySetResult(devices.ToArray());
                    }

                    return completion.Task;
                }
            }
            catch (Exception ex) {
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(Core.Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Warning, "AndroidBluetoothProvider.FindDevices: " + ex.Message);
            }

            return Task.FromResult(new BluetoothDevice[0]);
        }

        /// <summary>
        /// Closes the connection for the type even if the address lookup later fails. No socket is
        /// opened here; GetStream opens it lazily. Returns false when there is no adapter.
        /// </summary>
        public bool SetActiveDevice(BluetoothDevice bluetoothDevice) {
            BluetoothAdapter bAdapter = BluetoothAdapter.DefaultAdapter;

            if (bAdapter != null) {
                this.CloseConnection(bluetoothDevice.Type);

                var bthDevice = bAdapter.GetRemoteDevice(bluetoothDevice.Address);
                if (bthDevice != null) {
                    _bluetoothDevices.AddOrUpdate(bluetoothDevice.Type, bthDevice, 
                        (type, device) => {
                        return bthDevice;
                    });
                    
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks the first bonded device whose non-empty name matches case-insensitively. The old
        /// connection for the type is already closed when no match is found and false is returned.
        /// </summary>
        public bool SetPairedDevice(BluetoothDevice device) {
            BluetoothAdapter bAdapter = BluetoothAdapter.DefaultAdapter;

            if (bAdapter != null) {
                this.CloseConnection(device.Type);

                if (bAdapter.BondedDevices != null) {
                    var bthDevice = bAdapter.BondedDevices
                        .FirstOrDefault(r => !string.IsNullOrEmpty(r.Name) && r.Name.ToLower() == device.Name.ToLower());
                    if (bthDevice != null) {
                        _bluetoothDevices.AddOrUpdate(device.Type, bthDevice, (type, a) => {
                            return bthDevice;
                        });
                        
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Opens an insecure RFCOMM server and waits up to 10000 ms for one client. The finally
        /// block closes the server socket whether Accept returns or throws. With no adapter, socket
        /// stays null and nothing further happens.
        /// </summary>
        public void Listen() {
            var serverSocket = BluetoothAdapter.DefaultAdapter?
                .ListenUsingInsecureRfcommWithServiceRecord("bluetooth", 
                    UUID.FromString("00001101-0000-1000-8000-00805f9b34fb"));
            BluetoothSocket socket;
            try {
                socket = serverSocket?.Accept(10000);
            } finally {
                serverSocket?.Close();
            }

            if (socket != null) {
                var device = new BluetoothDevice(socket.RemoteDevice.Name, socket.RemoteDevice.Address);

                SetActiveDevice(device);

                // The accepted socket is stored under Barcode so that GetStream reuses it. TryAdd
                // leaves any existing Barcode entry in place.
                _bluetoothSockets.TryAdd(DeviceType.Barcode, socket);

                IScanner scanner = null;
                // Any other model leaves the active scanner unchanged.
                if (device.Model == BluetoothModel.SecretCode) {
                    scanner = new BluetoothReaderSecretCode(this);
                } else if (device.Model == BluetoothModel.RS507) {
                    scanner = new BluetoothReaderRs507(this);
                }
                if (scanner != null) {
                    Core.Business.DynamicForms.DynamicFormViewModelShared.SetActiveScanner(scanner);
                }
            }
        }
    }
}
