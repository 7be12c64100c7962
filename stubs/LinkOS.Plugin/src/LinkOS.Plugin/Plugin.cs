// Stand-in for LinkOS.Plugin (Zebra Link-OS plugin): Bluetooth printer connections that write what the printer is sent to a file in the app's output folder and say where, and the printer that answers settings queries and prints images.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
    public class ConnectionBuilder : IConnectionBuilder
    {
        public static IConnectionBuilder Current { get; } = new ConnectionBuilder();

        /// <summary>Host input: the app's output folder, where printed jobs are written.</summary>
        public static string OutputFolder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>"BT:address" for a Bluetooth printer.</summary>
        public IConnection Build(string connectionString) => new PrinterConnection(connectionString);
    }

    public class ZebraPrinterFactory : IZebraPrinterFactory
    {
        public static IZebraPrinterFactory Current { get; } = new ZebraPrinterFactory();

        public IZebraPrinter GetInstance(IConnection connection) => GetInstance(PrinterLanguage.LINE_PRINT, connection);

        public IZebraPrinter GetInstance(PrinterLanguage language, IConnection connection) =>
            connection is PrinterConnection printer ? new ZebraPrinter(printer) : throw new ArgumentException("Not a Link-OS connection", nameof(connection));
    }

    /// <summary>A printer at a Bluetooth address: its settings (device.languages starts as "zpl") and the formats stored on it, kept for the run.</summary>
    internal sealed class PrinterDevice
    {
        private static readonly Dictionary<string, PrinterDevice> Devices = new Dictionary<string, PrinterDevice>();

        public Dictionary<string, string> Settings { get; } = new Dictionary<string, string> { ["device.languages"] = "zpl" };

        public List<string> StoredFiles { get; } = new List<string>();

        public static PrinterDevice At(string address)
        {
            lock (Devices)
            {
                if (!Devices.TryGetValue(address, out var device))
                {
                    Devices[address] = device = new PrinterDevice();
                }

                return device;
            }
        }
    }

    internal sealed class PrinterConnection : IConnection
    {
        private static readonly Regex GetVar = new Regex("! U1 getvar \"([^\"]+)\"");
        private static readonly Regex SetVar = new Regex("! U1 setvar \"([^\"]+)\" \"([^\"]*)\"");
        private static readonly Regex DownloadFormat = new Regex(@"\^DF([A-Z]:)?([^\^~,]+)");

        private FileStream _job;

        public PrinterConnection(string connectionString)
        {
            Address = connectionString.StartsWith("BT:", StringComparison.OrdinalIgnoreCase) ? connectionString.Substring(3) : connectionString;
            Device = PrinterDevice.At(Address);
        }

        public string Address { get; }

        public PrinterDevice Device { get; }

        public bool IsConnected { get; private set; }

        public int MaxTimeoutForRead { get; set; } = 5000;

        public int TimeToWaitForMoreData { get; set; } = 500;

        public void Open() => IsConnected = true;

        /// <summary>Ends the job: the file holds everything sent since Open.</summary>
        public void Close()
        {
            IsConnected = false;
            _job?.Dispose();
            _job = null;
        }

        public void Write(byte[] data)
        {
            EnsureOpen();
            var text = Encoding.UTF8.GetString(data);
            foreach (Match m in SetVar.Matches(text))
            {
                Device.Settings[m.Groups[1].Value] = m.Groups[2].Value;
            }

            foreach (Match m in DownloadFormat.Matches(text))
            {
                var name = (m.Groups[1].Success ? m.Groups[1].Value : "R:") + m.Groups[2].Value.Trim();
                if (!Device.StoredFiles.Contains(name))
                {
                    Device.StoredFiles.Add(name);
                }
            }

            if (!SetVar.IsMatch(text) && !GetVar.IsMatch(text))
            {
                if (_job == null)
                {
                    _job = new FileStream(NewJobPath("prn"), FileMode.Create, FileAccess.Write);
                    Console.WriteLine($"Zebra printer {Address}: printing to {_job.Name}");
                }

                _job.Write(data, 0, data.Length);
                _job.Flush();
            }
        }

        public byte[] SendAndWaitForResponse(byte[] dataToSend, int initialResponseTimeout, int responseCompletionTimeout, string terminator)
        {
            EnsureOpen();
            var query = GetVar.Match(Encoding.UTF8.GetString(dataToSend));
            if (!query.Success)
            {
                Write(dataToSend);
                return new byte[0];
            }

            return Encoding.UTF8.GetBytes("\"" + (Device.Settings.TryGetValue(query.Groups[1].Value, out var value) ? value : "?") + "\"");
        }

        public string NewJobPath(string extension)
        {
            Directory.CreateDirectory(ConnectionBuilder.OutputFolder);
            var name = $"zebra-{Address.Replace(":", string.Empty)}-{DateTime.Now:yyyyMMdd-HHmmss-fff}.{extension}";
            return Path.Combine(ConnectionBuilder.OutputFolder, name);
        }

        private void EnsureOpen()
        {
            if (!IsConnected)
            {
                throw new IOException("Connection is not open");
            }
        }
    }

    internal sealed class ZebraPrinter : IZebraPrinter, IFormatUtil
    {
        private readonly PrinterConnection _connection;

        public ZebraPrinter(PrinterConnection connection)
        {
            _connection = connection;
        }

        public IPrinterStatus CurrentStatus => new ReadyStatus();

        /// <summary>Writes the image as a PNG file of its own.</summary>
        public void PrintImage(object image, int x, int y, int width, int height, bool insideFormat)
        {
            if (!(image is Android.Graphics.Bitmap bitmap))
            {
                throw new ArgumentException("Not an Android bitmap", nameof(image));
            }

            var path = _connection.NewJobPath("png");
            using (var file = File.Create(path))
            {
                bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, file);
            }

            Console.WriteLine($"Zebra printer {_connection.Address}: printed image {width}x{height} at ({x},{y}) to {path}");
        }

        public string[] RetrieveFileNames(string[] extensions) =>
            _connection.Device.StoredFiles.Where(f => extensions == null || extensions.Any(e => f.EndsWith("." + e, StringComparison.OrdinalIgnoreCase))).ToArray();

        /// <summary>Recalls the stored format with its field values (^FN n), as ZPL sent to the printer.</summary>
        public void PrintStoredFormat(string formatPathOnPrinter, IDictionary<int, string> vars)
        {
            var zpl = new StringBuilder("^XA^XF" + formatPathOnPrinter + "^FS");
            foreach (var field in vars.OrderBy(v => v.Key))
            {
                zpl.Append("^FN").Append(field.Key).Append("^FD").Append(field.Value).Append("^FS");
            }

            _connection.Write(Encoding.UTF8.GetBytes(zpl.Append("^XZ").ToString()));
        }

        private sealed class ReadyStatus : IPrinterStatus
        {
            public bool IsReadyToPrint => true;

            public bool IsHeadCold => false;

            public bool IsHeadOpen => false;

            public bool IsHeadTooHot => false;

            public bool IsPaperOut => false;

            public bool IsPartialFormatInProgress => false;

            public bool IsPaused => false;

            public bool IsReceiveBufferFull => false;

            public bool IsRibbonOut => false;

            public override string ToString() => "Ready to print";
        }
    }
}
