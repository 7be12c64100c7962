using Xunit;

namespace Smartphone.Jobs.Tests
{
    /// <summary>
    /// The Scanning sample's pages, each through one of the scanners the app offers, from the app's start: the camera scanner that
    /// the user's settings choose (Play services vision; Evsanix, refused by its licence; ZXing), the built-in Honeywell reader and a
    /// Bluetooth RS507 scanner connected to the app's listening socket.
    /// </summary>
    public class ScanningTests : IClassFixture<SampleServer>
    {
        private const string Gs1 = "]C101095011015300031725123110ABC123";

        private readonly SampleServer _server;

        public ScanningTests(SampleServer server)
        {
            _server = server;
        }

        [Fact]
        public void ACameraScanOfAGs1BarcodeFillsTheMappedProperties()
        {
            var screen = _server.Run("scan", "tap Camera GS1 scan", "tap Scan", "scan " + Gs1)[2];
            Assert.StartsWith("== MainActivity: CAMERA GS1 SCAN ==", screen);
            Assert.Contains("TextView \"09501101530003\"", screen);
            Assert.Contains("TextView \"ABC123\"", screen);
            Assert.Contains("TextView \"251231\"", screen);
        }

        [Fact]
        public void AnEvsanixScannerRefusedByItsLicenceGivesWayToTheDefaultScanner()
        {
            var screens = _server.Run("evsanix", "tap Camera GS1 scan", "tap Scan", "scan " + Gs1);
            Assert.StartsWith("== GoogleVisionScanActivity:", screens[1]);
            Assert.Contains("TextView \"09501101530003\"", screens[2]);
        }

        [Fact]
        public void ZXingsInPageViewTakesTheSymbologyItReadsAndRefusesAnother()
        {
            var screens = _server.Run("zxing", "tap In-page scan", "scan ean13 9501101530003", "scan code128 PARCEL-1");
            Assert.Contains("ZXingSurfaceView", screens[0]);
            Assert.StartsWith("no open camera scanner reads EAN13", screens[1]);
            Assert.Contains("TextView \"PARCEL-1\"", screens[2]);
        }

        [Fact]
        public void AZXingScanOfAWrongCheckDigitIsRefused()
        {
            var screens = _server.Run("zxing", "tap EAN with check digit", "tap Scan EAN", "scan ean13 7612345678901");
            Assert.StartsWith("== ZxingActivity:", screens[1]);
            Assert.StartsWith("== MainActivity: EAN WITH CHECK DIGIT ==", screens[2]);
            Assert.DoesNotContain("7612345678901", screens[2]);
        }

        [Fact]
        public void TheHoneywellReaderScansOnAPageWithScanningEnabledOnly()
        {
            var screens = _server.Run("scan", "reader", "home", "resume", "tap Hardware scan", "trigger ITEM-1", "back", "trigger MENU-1");
            Assert.Contains("TextView \"ITEM-1\"", screens[4]);
            Assert.StartsWith("no scanner took the barcode", screens[6]);
        }

        [Fact]
        public void ABluetoothScannerConnectedToTheAppSendsItsBarcodesOnceScanningStarts()
        {
            var screens = _server.Run("scan", "bluetooth RS507-2 00:11:22:33:44:66", "tap Bluetooth scanners", "tap Find devices",
                "connect 00:11:22:33:44:66", "tap Start scanning", "trigger RS-1");
            Assert.Contains("TextView \"RS507-2\"", screens[2]);
            Assert.Contains("TextView \"RS-1\"", screens[5]);
        }
    }
}
