// Stand-in for the devices around the phone: Bluetooth devices a person brings into range (or pairs), and the Brother printers in reach.
using System.IO;
using System.Threading;
using Android.Bluetooth;

namespace AndroidHost
{
    public sealed partial class Host
    {
        /// <summary>
        /// "bluetooth &lt;name&gt; &lt;address&gt; [bonded]": a Bluetooth device comes into range of the phone (paired with it when bonded).
        /// A barcode scanner (RS507, Secret Code, by its name) waits for the trigger; what the app sends any other device (a Woosim
        /// printer's ESC/POS bytes) lands in printed/bluetooth-&lt;address&gt;.bin in the data folder.
        /// </summary>
        private string Bluetooth(string rest)
        {
            var name = Split(rest, out rest);
            var address = Split(rest, out rest);
            if (name.Length == 0 || address.Length == 0 || (rest.Length > 0 && rest != "bonded"))
            {
                return "bluetooth <name> <address> [bonded]";
            }
            var device = BluetoothAdapter.AddDevice(name, address, rest == "bonded");
            var model = new Smartphone.Core.Device.Scanning.Bluetooth.BluetoothDevice(name, address).Model;
            if (model == Smartphone.Core.Device.Scanning.Bluetooth.BluetoothModel.RS507 || model == Smartphone.Core.Device.Scanning.Bluetooth.BluetoothModel.SecretCode)
            {
                _bluetoothScanners[address] = new BluetoothScanner(device, model == Smartphone.Core.Device.Scanning.Bluetooth.BluetoothModel.RS507);
                return null;
            }
            var output = Path.Combine(DataDirectory, "printed", $"bluetooth-{address.Replace(":", string.Empty)}.bin");
            new Thread(() =>
            {
                var buffer = new byte[65536];
                for (int read; (read = device.Read(buffer, 0, buffer.Length)) > 0;)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(output));
                    using (var file = new FileStream(output, FileMode.Append))
                    {
                        file.Write(buffer, 0, read);
                    }
                    Note($"bluetooth {name}: received {read} bytes, in {output}");
                }
            }) { IsBackground = true, Name = "bluetooth " + address }.Start();
            return null;
        }

        /// <summary>"printer &lt;address&gt;": a Brother printer with this Bluetooth address is in reach; each page it prints lands in printed/brother-&lt;address&gt;-N.png.</summary>
        private static string Printer(string address)
        {
            if (address.Length == 0)
            {
                return "printer <address>";
            }
            Brother.Sdk.Java.BrotherPrinters.Register(address);
            return null;
        }
    }
}
