using Xunit;

namespace Smartphone.Jobs.Tests
{
    /// <summary>The Location sample's jobs (user lena): device input from the runner reaches the app's GPS, NFC, speech and AR code.</summary>
    public class LocationTests : IClassFixture<SampleServer>
    {
        private readonly SampleServer _server;

        public LocationTests(SampleServer server)
        {
            _server = server;
        }

        [Fact]
        public void AFixAfterStartGpsLandsInThePropertiesAndPicksTheClosestSite()
        {
            var screens = _server.Run("lena", "tap Start GPS", "gps 51.5150 -0.0930", "tap Read position", "tap Closest site");
            Assert.Contains("TextView \"Latitude\"\n              TextView \"51.515\"", screens[2]);
            Assert.Contains("TextView \"Closest site\"\n              TextView \"Depot\"", screens[3]);
        }

        [Fact]
        public void AFullAddressFindsItsOwnPlaceAmongThoseKnown()
        {
            var screens = _server.Run("lena", "address 51.5034 -0.1276 10, Downing Street, London, England, SW1A 2AA, United Kingdom",
                "address 51.5155 -0.0922 1, Guildhall Yard, London, England, EC2V 7HH, United Kingdom", "type \"Find address\" 1 Guildhall Yard, London", "tap Find");
            Assert.Contains("TextView \"Found latitude\"\n              TextView \"51.5155\"", screens[3]);
        }

        [Fact]
        public void TwoFixesWhileTrackingArePostedAsOneBatch()
        {
            _server.Run("lena", "tap Start GPS", "type Username lena", "type Password lena-pw", "tap Track", "gps 51.5034 -0.1276", "wait 2", "gps 51.5155 -0.0922", "wait 1");
            Assert.Contains(_server.Server.Output, l => l.Contains("kept api/gpspositions/") && l.Contains("\"Latitude\":51.5034,") && l.Contains("\"Latitude\":51.5155,"));
        }

        [Fact]
        public void ATagWrittenIsReadBack()
        {
            var screens = _server.Run("lena", "tap NFC", "type \"Text for the tag\" Gate 4", "tap Write tag", "nfc", "tap Read tag", "nfc");
            Assert.Contains("toast: Written: Gate 4", screens[3]);
            Assert.Contains("TextView \"Read from the tag\"\n              TextView \"Gate 4\"", screens[5]);
        }

        [Fact]
        public void WhatIsSaidToTheRecognizerLandsInItsPropertyAndIsSpoken()
        {
            var screens = _server.Run("lena", "tap Speech", "tap Listen", "say parcel left at the door", "tap Speak it");
            Assert.Contains("-> speech recognizer: android.speech.action.RECOGNIZE_SPEECH", screens[1]);
            Assert.Contains("TextView \"Heard\"\n              TextView \"parcel left at the door\"", screens[2]);
            Assert.Contains("spoken: parcel left at the door", screens[3]);
        }

        [Fact]
        public void MeasuringAVolumeWithoutArCoreShowsTheArError()
        {
            var screens = _server.Run("lena", "tap AR", "tap Measure a box");
            Assert.Contains("TextView #dialogMessage \"Please install ARCore\"", screens[1]);
        }
    }
}
