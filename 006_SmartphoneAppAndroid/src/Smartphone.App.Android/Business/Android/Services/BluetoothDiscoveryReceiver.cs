/*
 * Turns Bluetooth discovery broadcasts into .NET callbacks. Each found device raises DeviceFound
 * with its name, address and bond state, and the end of discovery raises SearchComplete. The class
 * has no IntentFilter attribute, so it only hears these broadcasts when registered at runtime with
 * a filter for ActionFound and ActionDiscoveryFinished.
 */
using Android.Bluetooth;
using Android.Content;

namespace Smartphone.App.Android.Business.Android.Services
{
    public class BluetoothDiscoveryReceiver : BroadcastReceiver
    {
        /// <summary>
        ///     Type Format to dispatch information of found device to clients.
        /// </summary>
        public class DeviceFoundEventArgs : global::System.EventArgs
        {
            /// <summary>
            /// Holds the raw device object; the properties below are values copied from it when the
            /// broadcast arrives.
            /// </summary>
            public BluetoothDevice Device { get; set; }
            /// <summary>
            /// Android can report a null name for a device, so this may be null.
            /// </summary>
            public string DeviceName { get; set; }
            /// <summary>
            /// True only for Bond.Bonded; a device that is still bonding counts as not bonded.
            /// </summary>
            public bool Bonded { get; set; }
            public string Address { get; set; }
        }

        /// <summary>
        ///     DeviceFound event handler.
        /// </summary>
        public global::System.EventHandler<DeviceFoundEventArgs> DeviceFound;

        /// <summary>
        ///     SearchComplete event handler.
        /// </summary>
        public global::System.EventHandler SearchComplete;

        public override void OnReceive(Context context, Intent intent)
        {
            // Broadcasts with any other action are ignored.
            if (intent.Action == BluetoothDevice.ActionFound)
            {
                var device =
                    (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                DeviceFound?.Invoke(this, new DeviceFoundEventArgs
                {
                    Device = device,
                    Address = device.Address,
                    DeviceName = device.Name,
                    Bonded = device.BondState == Bond.Bonded
                });
            }
            else if (intent.Action == BluetoothAdapter.ActionDiscoveryFinished)
            {
                // Sent once per discovery run, when the adapter reports that discovery has
                // finished.
                SearchComplete?.Invoke(this, global::System.EventArgs.Empty);
            }
        }
    }
}
