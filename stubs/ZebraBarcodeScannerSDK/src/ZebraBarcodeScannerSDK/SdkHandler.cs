// Stand-in for ZebraBarcodeScannerSDK.SdkHandler (Zebra scanner SDK): the pairing barcode a Zebra Bluetooth scanner scans to connect to this phone, drawn with ZXing.Net as a PNG.
using System;
using System.IO;
using System.Linq;
using ScannerControlApp;
using ZXing;
using ZXing.Common;

namespace ZebraBarcodeScannerSDK
{
    public class SdkHandler
    {
        private static readonly SdkHandler Instance = new SdkHandler();

        private SdkHandler()
        {
        }

        public static SdkHandler GetInstance() => Instance;

        /// <summary>The Bluetooth address as its twelve hex digits, upper case, without separators.</summary>
        public string FormatAddress(string address) => new string((address ?? string.Empty).Where(Uri.IsHexDigit).ToArray()).ToUpperInvariant();

        /// <summary>A PNG of the barcode that pairs a scanner with the phone at the address over the protocol; null for a pairing type this SDK does not draw.</summary>
        public byte[] GetBluetoothParingBarcode(PairingBarcodeType barcodeType, BluetoothProtocol protocol, ScannerConfiguration configuration, string address)
        {
            if (barcodeType != PairingBarcodeType.PTBarcodeTypeCODE128 || string.IsNullOrEmpty(address))
            {
                return null;
            }

            var matrix = new MultiFormatWriter().encode(FormatAddress(address), BarcodeFormat.CODE_128, 400, 120, new EncodingOptions { Margin = 10 }.Hints);
            var pixels = new SkiaSharp.SKBitmap(matrix.Width, matrix.Height, SkiaSharp.SKColorType.Rgba8888, SkiaSharp.SKAlphaType.Premul);
            for (var y = 0; y < matrix.Height; y++)
            {
                for (var x = 0; x < matrix.Width; x++)
                {
                    pixels.SetPixel(x, y, matrix[x, y] ? SkiaSharp.SKColors.Black : SkiaSharp.SKColors.White);
                }
            }

            using var bitmap = new Android.Graphics.Bitmap(pixels);
            using var png = new MemoryStream();
            bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, png);
            return png.ToArray();
        }
    }
}
