using System.Linq;
using Android.Graphics;
using LinkOS.Plugin.Abstractions;
using Smartphone.App.Android.Business.Providers;
using Smartphone.App.Android.Business.Tasks.Printing;
using Smartphone.Core.Framework.Printing;
using Xunit;

namespace Smartphone.App.Tests.Printing
{
    /// <summary>What the printers' renders draw: a barcode's function characters and a signature within its block.</summary>
    public class PrintDrawingTests
    {
        [Fact]
        public void ThePairingBarcodesFnc3IsCode128sFunctionCharacter()
        {
            var bitmap = Bitmap.CreateBitmap(640, 160, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            canvas.DrawColor(Color.White);
            BarcodeDrawingHelper.DrawBarcode(canvas, "^FNC3B001122AABBCC", 600, 120, new Point(20, 20));

            var pixels = Enumerable.Range(0, 640 * 160).Select(i => (byte)(bitmap.GetPixel(i % 640, i / 640) & 0xFF)).ToArray();
            var reader = new ZXing.BarcodeReaderGeneric();
            reader.Options.PossibleFormats = new[] { ZXing.BarcodeFormat.CODE_128 };
            var result = reader.Decode(new ZXing.RGBLuminanceSource(pixels, 640, 160, ZXing.RGBLuminanceSource.BitmapFormat.Gray8));
            Assert.Equal("B001122AABBCC", result.Text);
            // the codes: Start B, then FNC3 (96)
            Assert.Equal(new byte[] { 104, 96 }, result.RawBytes.Take(2));
        }

        [Fact]
        public void ASignatureIsDrawnWithinItsBlock()
        {
            PrinterHelper.PageWidth = 400;
            var signature = new PrintSignatureOperation { SignaturePoints = "23,29;47,43;71,29;-1,-1;" };
            var renders = new[] { PrinterHelper.DrawOp(signature).Single(), new ZebraPrinterPlugin("AC:3F:A4:00:00:14", PrinterLanguage.Zpl, false).DrawOp(signature).Single() };
            foreach (var render in renders)
            {
                // the printers render each block at the offset after its height, here the bottom of a page that is just the block
                var bitmap = Bitmap.CreateBitmap(400, render.Height, Bitmap.Config.Argb8888);
                var canvas = new Canvas(bitmap);
                canvas.DrawColor(Color.White);
                PrinterHelper.CurrentOffsetY = render.Height;
                render.Render(canvas, render.Height);
                Assert.Contains(Enumerable.Range(0, 400 * render.Height), i => (bitmap.GetPixel(i % 400, i / 400) & 0xFF) < 128);
            }
        }
    }
}
