// Stand-in for the Brother label printers around the device: the host runner registers them, and each printed page lands as a PNG file.
using System.Collections.Generic;
using System.IO;

[assembly: Java.Interop.StandIn.JavaLibrary]

namespace Brother.Sdk.Java
{
    /// <summary>A printer in reach of the device, known by its Bluetooth MAC address.</summary>
    public sealed class BrotherPrinter
    {
        readonly List<string> pages = new List<string>();

        internal BrotherPrinter(string macAddress)
        {
            MacAddress = macAddress;
        }

        public string MacAddress { get; }

        /// <summary>The PNG files of the pages printed so far, oldest first.</summary>
        public IReadOnlyList<string> Pages
        {
            get
            {
                lock (pages)
                    return pages.ToArray();
            }
        }

        internal string AddPage()
        {
            lock (pages)
            {
                Directory.CreateDirectory(BrotherPrinters.OutputFolder);
                var path = Path.Combine(BrotherPrinters.OutputFolder, $"brother-{MacAddress.Replace(":", "")}-{pages.Count + 1}.png");
                pages.Add(path);
                return path;
            }
        }
    }

    public static class BrotherPrinters
    {
        static readonly Dictionary<string, BrotherPrinter> printers = new Dictionary<string, BrotherPrinter>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>The app's output folder, where printed pages are written; the host runner sets it.</summary>
        public static string OutputFolder { get; set; } = Directory.GetCurrentDirectory();

        /// <summary>Puts a printer with this MAC address in reach (or gives the one already there).</summary>
        public static BrotherPrinter Register(string macAddress)
        {
            lock (printers)
            {
                if (!printers.TryGetValue(macAddress, out var printer))
                    printers[macAddress] = printer = new BrotherPrinter(macAddress);
                return printer;
            }
        }

        internal static BrotherPrinter Find(string macAddress)
        {
            lock (printers)
                return macAddress != null && printers.TryGetValue(macAddress, out var printer) ? printer : null;
        }
    }
}
