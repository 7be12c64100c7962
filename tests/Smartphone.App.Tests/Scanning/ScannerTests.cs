using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Honeywell.AIDC.CrossPlatform;
using Smartphone.App.Android.Business;
using Smartphone.App.Android.Business.Tasks.Scanning;
using Smartphone.App.Android.UI.Activities.ScanActivity;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.Configuration.Validators.CheckDigits;
using Xunit;
using VisionFormat = Android.Gms.Vision.Barcodes.BarcodeFormat;

namespace Smartphone.App.Tests.Scanning
{
    /// <summary>The scanners' rules: what a camera scan returns, what a batch leaves hooked, and the in-built reader taken back.</summary>
    public class ScannerTests
    {
        private static readonly IValidator Ean13 = new CheckDigitValidator { CheckDigitType = BarcodeMaskCheckDigitType.EanUcc13 };

        [Fact]
        public void AZXingScanThatItsValidatorRefusesIsNoScan()
        {
            ApplicationState.Instance.CurrentActivity = AppHost.MainActivity();
            var scanner = new ZXingCameraScanner(ApplicationState.Instance.CurrentActivity);
            typeof(ZXingCameraScanner).GetField("_validator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scanner, Ean13);
            var scanned = typeof(ZXingCameraScanner).GetMethod("GetScannedBarcode", BindingFlags.NonPublic | BindingFlags.Instance);

            string Scan(string text) => (string)scanned.Invoke(scanner, new object[] { Task.FromResult(new ZXing.Result(text, null, null, ZXing.BarcodeFormat.EAN_13)) });
            Assert.Null(Scan("7612345678901"));
            Assert.Equal("9501101530003", Scan("9501101530003"));
        }

        [Fact]
        public void ABatchScanThatFillsUpLeavesNoHandlerOnTheScannerScreen()
        {
            var batch = new GoogleBarcodeScanner(AppHost.MainActivity()).ScanBarcodes(Ean13, 1);
            var completed = typeof(GoogleVisionScanActivity).GetField("OnScanCompleted", BindingFlags.NonPublic | BindingFlags.Static);

            // the scanner screen closes once the batch is full
            Assert.False(((Func<string, VisionFormat, bool>)completed.GetValue(null))("9501101530003", VisionFormat.Ean13));
            Assert.Equal(new[] { "9501101530003" }, batch.Result);
            Assert.Null(completed.GetValue(null));
            Assert.Null(typeof(GoogleVisionScanActivity).GetField("OnCanceled", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        }

        [Fact]
        public void TheInBuiltReaderOpenedAgainAfterAnotherScannerTakesItsBarcodes()
        {
            BarcodeReader.Connect("dcs.scanner.imager");
            var scanner = new HoneywellScanner();
            var read = new List<string>();
            scanner.BarcodeRead += (s, e) => read.Add(e.Barcode);
            scanner.OnResume();

            // another scanner is chosen (the in-built one closes), then the in-built one again
            scanner.Close();
            scanner.Open();
            Assert.True(BarcodeReader.Scan("ITEM-9", "dcs.scanner.imager"));
            Assert.Equal(new[] { "ITEM-9" }, read);
            scanner.Close();
        }
    }
}
