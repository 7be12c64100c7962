// Stand-in for the scanners a person holds and for what the screen shows of a picture: the phone's built-in (Honeywell) reader, Bluetooth barcode scanners, a card before card.io's camera, and the images the app draws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Framework;

namespace AndroidHost
{
    public sealed partial class Host
    {
        /// <summary>The Bluetooth scanners in range, by address.</summary>
        private readonly Dictionary<string, BluetoothScanner> _bluetoothScanners = new Dictionary<string, BluetoothScanner>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A Honeywell reader (the phone's built-in imager, or a ring scanner) is connected; the app opens it when it next comes to the front.</summary>
        private static string Reader(string name)
        {
            Honeywell.AIDC.CrossPlatform.BarcodeReader.Connect(name.Length > 0 ? name : "dcs.scanner.imager");
            return null;
        }

        /// <summary>The person pulls the trigger of the scanner in hand over a barcode: the open, enabled Honeywell reader, else the Bluetooth scanners in range.</summary>
        private string Trigger(string barcode)
        {
            if (Honeywell.AIDC.CrossPlatform.BarcodeReader.Scan(barcode))
            {
                return null;
            }
            foreach (var scanner in _bluetoothScanners.Values)
            {
                scanner.Send(barcode);
            }
            return _bluetoothScanners.Count > 0 ? null : "no scanner took the barcode (no enabled reader is open and no Bluetooth scanner is in range)";
        }

        /// <summary>The Bluetooth device in range connects to the phone, which takes it as its scanner (the app's IBluetoothProvider.Listen).</summary>
        private string Connect(string address)
        {
            if (!Android.Bluetooth.BluetoothAdapter.DevicesInRange.Any(d => string.Equals(d.Address, address, StringComparison.OrdinalIgnoreCase)))
            {
                return $"no Bluetooth device {address} is in range";
            }
            Android.Bluetooth.BluetoothAdapter.ConnectIncoming(address);
            var bluetooth = ServiceRegistry.RequestService<IBluetoothProvider>();
            Ui.Invoke(() => Task.Run(bluetooth.Listen));
            return null;
        }

        /// <summary>A card held before card.io's camera: <c>card number MM/YY cvv [name]</c>.</summary>
        private static string Card(string line)
        {
            var words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            var expiry = words.Length > 1 ? words[1].Split('/') : new string[0];
            if (words.Length < 3 || expiry.Length != 2 || !int.TryParse(expiry[0], out int month) || !int.TryParse(expiry[1], out int year))
            {
                return "usage: card <number> <MM/YY> <cvv> [name]";
            }
            var card = new global::Card.IO.CreditCard(words[0], month, year < 100 ? 2000 + year : year, words[2], words.Length > 3 ? words[3] : null);
            return global::Card.IO.CardIOActivity.Scan(card) ? null : "no card scanner is open";
        }

        /// <summary>Saves the picture a view shows (an image view's image at its own size, else what the view draws) as a PNG file: <c>save view file</c>.</summary>
        private string Save(string line)
        {
            var name = Split(line, out string file);
            var view = Find(Reachable(), name);
            if (view == null || file.Length == 0)
            {
                return view == null ? $"nothing on screen is \"{name}\"" : "usage: save <view> <file>";
            }
            var bitmap = (view as ImageView)?.Drawable is Android.Graphics.Drawables.BitmapDrawable image ? image.Bitmap : null;
            if (bitmap == null && Screen.Drawn(view))
            {
                bitmap = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888);
                view.Draw(new Canvas(bitmap));
            }
            if (bitmap == null)
            {
                return $"\"{name}\" shows no picture";
            }
            var path = System.IO.Path.GetFullPath(file);
            using (var output = File.Create(path))
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, output);
            }
            return $"saved {path} ({bitmap.Width}x{bitmap.Height})";
        }

        /// <summary>
        /// A Bluetooth barcode scanner's end of its link to the phone: an RS507 acknowledges each message the app sends and sends
        /// each barcode as a decode data message of its serial protocol; a Secret Code reader sends each barcode as a line.
        /// </summary>
        private sealed class BluetoothScanner
        {
            private const byte Ack = 0xD0;
            private const byte Nak = 0xD1;
            private const byte DecodeData = 0xF3;
            private const byte Code128 = 0x03;

            private readonly Stream _link;
            private readonly bool _rs507;

            public BluetoothScanner(Stream link, bool rs507)
            {
                _link = link;
                _rs507 = rs507;
                if (rs507)
                {
                    new Thread(Acknowledge) { IsBackground = true, Name = "RS507" }.Start();
                }
            }

            public void Send(string barcode)
            {
                var text = System.Text.Encoding.UTF8.GetBytes(barcode);
                Write(_rs507 ? Message(DecodeData, new[] { Code128 }.Concat(text).ToArray()) : text.Concat(new byte[] { 13, 10 }).ToArray());
            }

            /// <summary>Reads what the app sends, message by message (length, opcode, source, status, data, two checksum bytes), and acknowledges all but ACKs and NAKs.</summary>
            private void Acknowledge()
            {
                var header = new byte[1];
                while (_link.Read(header, 0, 1) == 1)
                {
                    var rest = new byte[header[0] + 1];
                    for (int read = 0; read < rest.Length;)
                    {
                        read += _link.Read(rest, read, rest.Length - read);
                    }
                    if (header[0] >= 4 && rest[0] != Ack && rest[0] != Nak)
                    {
                        Write(Message(Ack, new byte[0]));
                    }
                }
            }

            /// <summary>A message from the scanner (source 0): its length, opcode, source, status and data, then the two's complement of their sum.</summary>
            private static byte[] Message(byte opcode, byte[] data)
            {
                var message = new List<byte> { (byte)(4 + data.Length), opcode, 0, 0 };
                message.AddRange(data);
                int checksum = -message.Sum(b => b) & 0xFFFF;
                message.Add((byte)(checksum >> 8));
                message.Add((byte)checksum);
                return message.ToArray();
            }

            private void Write(byte[] bytes)
            {
                lock (this)
                {
                    _link.Write(bytes, 0, bytes.Length);
                }
            }
        }
    }
}
