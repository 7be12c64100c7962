using System;
using System.IO;
using Smartphone.Provisioning.Tests;
using Xunit;

namespace Smartphone.Jobs.Tests
{
    /// <summary>The server stand-in keeping its S3 objects in a folder of its own, and AWSSDK in the app pointed at it by its own setting.</summary>
    public sealed class PhotosServer : SampleServer
    {
        public PhotosServer() : this(Directory.CreateTempSubdirectory("smartphone-s3-").FullName)
        {
        }

        private PhotosServer(string s3) : base("--s3", s3)
        {
            S3 = s3;
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL", Server.Url);
        }

        public string S3 { get; }

        /// <summary>A sample image of the Photos application.</summary>
        public static string Image(string name) => Path.Combine(Programs.ServerFolder(), "apps", "Photos", "Images", name);

        public override void Dispose()
        {
            base.Dispose();
            Directory.Delete(S3, true);
        }
    }

    /// <summary>Photos and documents, signatures and the photo upload, on the Photos sample.</summary>
    public class PhotosTests : IClassFixture<PhotosServer>
    {
        private readonly PhotosServer _server;

        public PhotosTests(PhotosServer server)
        {
            _server = server;
        }

        [Fact]
        public void APhotoTakenPickedOrScannedLandsInItsImageAndTheTakenOneTakesAnAnnotation()
        {
            var screens = _server.Run("petra", out _, "tap Photos and documents", "tap Take photo", $"photo {PhotosServer.Image("site.jpg")}",
                "tap Annotate photo", "draw Annotation 470,60", "draw Annotation 200,400 400,600 600,400", "draw Annotation 1000,60", "tap OK",
                "tap Pick photo", $"file {PhotosServer.Image("logo.png")}", "tap Scan document", $"photo {PhotosServer.Image("receipt.png")}");
            Assert.Contains("-> camera: android.media.action.IMAGE_CAPTURE", screens[1]);
            Assert.Contains("DisposableImageView \"Photo\" image 800x600", screens[2]);
            Assert.Contains("\"ActualPoints\": \"47,32;94,48;141,32;-1,-1;\"", screens[7]);
            Assert.Contains("DisposableImageView \"Picked\" image 800x300", screens[9]);
            Assert.StartsWith("== ScanActivity", screens[10]);
            Assert.Contains("DisposableImageView \"Document\" image 600x800", screens[11]);
        }

        [Fact]
        public void ADrawnSignatureKeepsItsStrokeAndTheFullScreenOneGoesIntoAPdf()
        {
            var screens = _server.Run("petra", out string data, "tap Sign", "draw Signature 100,100 200,150 300,100", "back",
                "tap Sign full screen", "draw FullSignature 100,300 300,500 500,300", "draw FullSignature 990,1850");
            Assert.Contains("TextView \"23,29;47,43;71,29;-1,-1;\"", screens[1]);
            Assert.StartsWith("== MainActivity: SIGNED ==", screens[5]);
            Assert.Contains("TextView \"23,24;71,40;119,24;-1,-1;\"", screens[5]);
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(data, "external", "Documents", "signature.pdf")));
        }

        [Fact]
        public void AnEnqueuedPhotoWaitsForTheLogOnThenTheServersS3StoresIt()
        {
            var screens = _server.Run("petra", out _, "tap Photos and documents", "tap Take photo", $"photo {PhotosServer.Image("site.jpg")}", "back",
                "tap Upload", "tap Upload photo", "tap Show queue", "type User petra", "type Password petra-pw", "tap Log on", "tap Show queue");
            Assert.Contains("\"KeyName\": \"site.jpg\"", screens[6]);
            Assert.DoesNotContain("KeyName", screens[10]);
            Assert.Equal(File.ReadAllBytes(PhotosServer.Image("site.jpg")), File.ReadAllBytes(Path.Combine(_server.S3, "acme-photos", "site.jpg")));
        }

        [Fact]
        public void APhotoQueuedBeforeARestartIsStoredAfterTheNextLogOn()
        {
            var stored = Path.Combine(_server.S3, "acme-photos", "site.jpg");
            if (File.Exists(stored))
            {
                // stored by the test before
                File.Delete(stored);
            }
            _server.Run("petra", out string data, "tap Photos and documents", "tap Take photo", $"photo {PhotosServer.Image("site.jpg")}", "back", "tap Upload", "tap Upload photo");
            Assert.False(File.Exists(stored));

            var screens = Programs.StartApp(data, "tap Upload", "type User petra", "type Password petra-pw", "tap Log on", "tap Show queue");
            Assert.DoesNotContain("KeyName", screens[5]);
            Assert.Equal(File.ReadAllBytes(PhotosServer.Image("site.jpg")), File.ReadAllBytes(stored));
        }
    }
}
