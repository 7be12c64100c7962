using System.IO;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Pdf;
using LinkOS.Plugin.Abstractions;
using Smartphone.App.Android.Business.Providers;
using Smartphone.App.Android.Business.Tasks.Printing;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Printing;
using Xunit;

namespace Smartphone.App.Tests.Printing
{
    /// <summary>What the printers' renders draw: a barcode's function characters and a signature within its block, each part of a built PDF within its own, a centred line in the middle.</summary>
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

        [Fact]
        public void ABuiltPdfsBarcodeLiesClearOfTheTextBeforeAndAfterIt()
        {
            var options = new PageOptions { Width = 580, Height = 750 };
            var pdf = new GenericPdfProvider();
            var operations = new IPrintOperation[] { new PrintStringOperation { Text = "Quayside Chandlery", FontSize = 18 }, new PrintBarcodeOperation { Barcode = "QC-40918", MaxHeight = 60, PercentageWidth = 60 }, new PrintStringOperation { Text = "QC-40918", Center = true, FontSize = 18 } };
            // laid out as CreatePdf lays them out: each part rendered at the top of its block, the next one below it
            // (18 high: a bitmap's hinted letters of 12 are 13 pixels high, the PDF's are not)
            var top = 20;
            foreach (var render in operations.SelectMany(o => pdf.DrawOperation(o, options)))
            {
                var bitmap = Bitmap.CreateBitmap(580, 200, Bitmap.Config.Argb8888);
                var canvas = new Canvas(bitmap);
                canvas.DrawColor(Color.White);
                render.Render(canvas, top);
                var rows = Enumerable.Range(0, 580 * 200).Where(i => (bitmap.GetPixel(i % 580, i / 580) & 0xFF) < 128).Select(i => i / 580).ToArray();
                Assert.NotEmpty(rows);
                Assert.InRange(rows.Min(), top, top + render.Height - 1);
                Assert.InRange(rows.Max(), top, top + render.Height - 1);
                top += render.Height;
            }
        }

        [Fact]
        public void ABuiltPdfsTextWrappedOverLinesKeepsEveryWord()
        {
            var text = string.Join(" ", Enumerable.Range(1, 30).Select(i => "word" + i));
            var document = new PdfDocument();
            var page = document.StartPage(new PdfDocument.PageInfo.Builder(580, 750, 1).Create());
            var top = 20;
            foreach (var render in new GenericPdfProvider().DrawOperation(new PrintStringOperation { Text = text, FontSize = 18 }, new PageOptions { Width = 580, Height = 750 }))
            {
                render.Render(page.Canvas, top);
                top += render.Height;
            }
            document.FinishPage(page);
            var pdf = new MemoryStream();
            document.WriteTo(pdf);

            using (var read = UglyToad.PdfPig.PdfDocument.Open(pdf.ToArray()))
            {
                Assert.Equal(text, string.Join(" ", read.GetPage(1).GetWords().Select(w => w.Text)));
            }
        }

        [Fact]
        public void ACentredLineOnAZebraOrBrotherPrintIsAsFarFromBothEdges()
        {
            PrinterHelper.PageWidth = 600;
            PrinterHelper.MarginLeft = 0;
            var render = PrinterHelper.DrawOp(new PrintStringOperation { Text = "Delivery note", Center = true }).Single();
            var bitmap = Bitmap.CreateBitmap(600, render.Height, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            canvas.DrawColor(Color.White);
            render.Render(canvas, render.Height);
            var columns = Enumerable.Range(0, 600 * render.Height).Where(i => (bitmap.GetPixel(i % 600, i / 600) & 0xFF) < 128).Select(i => i % 600).ToArray();
            Assert.InRange(columns.Min() - (599 - columns.Max()), -2, 2);
        }
    }
}
