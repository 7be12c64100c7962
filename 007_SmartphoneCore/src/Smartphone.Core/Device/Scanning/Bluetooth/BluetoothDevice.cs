using System;
using System.Text;
using Newtonsoft.Json;

namespace Smartphone.Core.Device.Scanning.Bluetooth
{
    /// <summary>
    /// A Bluetooth printer or scanner, as found or paired by an <see cref="IBluetoothProvider"/>.
    /// The model is recognised from the keywords of the name the device advertises.
    /// </summary>
    public class BluetoothDevice
    {
        public BluetoothDevice(string name, string address)
        {
            Name = name;
            Address = address;
            Model = GetModel(name);
        }

        public string Name { get; private set; }

        public string Address { get; private set; }

        public BluetoothModel Model { get; set; }

        /// <summary>
        /// Whether the device is a printer or a scanner.
        /// </summary>
        public DeviceType Type
        {
            get
            {
                switch (Model)
                {
                    case BluetoothModel.ZebraPrinterZPL:
                    case BluetoothModel.ZebraPrinterCPCL:
                    case BluetoothModel.WoosimPrinter:
                    case BluetoothModel.BrotherPrinter:
                    case BluetoothModel.ESCPos:
                        return DeviceType.Printer;
                    case BluetoothModel.SecretCodeScanner:
                    case BluetoothModel.RS507Scanner:
                    case BluetoothModel.TechSolutions1062Scanner:
                        return DeviceType.Scanner;
                    default:
                        return DeviceType.Unknown;
                }
            }
        }

        /// <summary>
        /// The PIN used to pair with the device.
        /// </summary>
        [JsonIgnore]
        public byte[] DefaultPin
        {
            get { return Encoding.ASCII.GetBytes("0000"); }
        }

        private static BluetoothModel GetModel(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return BluetoothModel.Unknown;
            }
            if (Contains(name, "CPCL"))
            {
                return BluetoothModel.ZebraPrinterCPCL;
            }
            if (Contains(name, "Zebra") || Contains(name, "ZPL"))
            {
                return BluetoothModel.ZebraPrinterZPL;
            }
            if (Contains(name, "Woosim"))
            {
                return BluetoothModel.WoosimPrinter;
            }
            if (Contains(name, "Brother"))
            {
                return BluetoothModel.BrotherPrinter;
            }
            if (Contains(name, "SecretCode") || Contains(name, "Secret Code"))
            {
                return BluetoothModel.SecretCodeScanner;
            }
            if (Contains(name, "RS507"))
            {
                return BluetoothModel.RS507Scanner;
            }
            if (Contains(name, "1062"))
            {
                return BluetoothModel.TechSolutions1062Scanner;
            }
            return BluetoothModel.Unknown;
        }

        private static bool Contains(string name, string keyword)
        {
            return name.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
