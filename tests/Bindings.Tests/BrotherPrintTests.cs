using System.IO;
using Android.Graphics;
using Brother.Sdk.Java;
using Com.Brother.Sdk.Lmprinter;
using Com.Brother.Sdk.Lmprinter.Setting;
using SkiaSharp;
using Xunit;

namespace Bindings.Tests
{
    /// <summary>The app's label print (BrotherPrinterPlugin's calls), through the generated Brother binding.</summary>
    public class BrotherPrintTests
    {
        [Fact]
        public void PrintedBitmapReachesThePrinterAsAPng()
        {
            BrotherPrinters.OutputFolder = Directory.CreateTempSubdirectory().FullName;
            var printer = BrotherPrinters.Register("00:80:77:31:01:07");
            var bitmap = Bitmap.CreateBitmap(40, 20, Bitmap.Config.Argb8888);
            bitmap.SetPixel(3, 4, unchecked((int)0xFF112233));
            bitmap.SetPixel(39, 19, unchecked((int)0xFFFF0000));

            var result = PrinterDriverGenerator.OpenChannel(Channel.NewBluetoothChannel("00:80:77:31:01:07", null));
            Assert.True(result.Error.Code.Equals(OpenChannelError.ErrorCode.NoError));
            var settings = new RJPrintSettings(PrinterModel.Rj4250wb);
            settings.CustomPaperSize = CustomPaperSize.NewRollPaperSize(102, new CustomPaperSize.Margins(0, 5, 0, 0), CustomPaperSize.Unit.Mm);
            settings.WorkPath = BrotherPrinters.OutputFolder;
            var printError = result.Driver.PrintImage(bitmap, settings);
            result.Driver.CloseChannel();

            Assert.False(printError.Code != PrintError.ErrorCode.NoError);
            var page = SKBitmap.Decode(Assert.Single(printer.Pages));
            Assert.Equal((40, 20), (page.Width, page.Height));
            for (var x = 0; x < 40; x++)
                for (var y = 0; y < 20; y++)
                    Assert.Equal((uint)bitmap.GetPixel(x, y), (uint)page.GetPixel(x, y));
        }

        [Fact]
        public void UnknownPrinterGivesTheOpenChannelError()
        {
            var result = PrinterDriverGenerator.OpenChannel(Channel.NewBluetoothChannel("00:80:77:99:99:99", null));

            Assert.False(result.Error.Code.Equals(OpenChannelError.ErrorCode.NoError));
            Assert.Null(result.Driver);
        }
    }
}
