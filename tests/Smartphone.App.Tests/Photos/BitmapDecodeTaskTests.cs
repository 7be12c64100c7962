using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Smartphone.App.Android.Business.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Xunit;

namespace Smartphone.App.Tests.Photos
{
    /// <summary>How a photo from the camera, the file picker or the scanner is brought to the configured size and turned upright.</summary>
    public class BitmapDecodeTaskTests
    {
        private static readonly PhotoSettings Settings = new PhotoSettings { Dimension1 = 800, Dimension2 = 600 };

        private static readonly BitmapDecodeTask Task = new BitmapDecodeTask(global::Android.Net.Uri.Parse("file:///photo.jpg"), Settings, new TaskCompletionSource<byte[]>(), false);

        /// <summary>A 640 x 480 JPEG, with an Exif orientation when one is given (6: the camera was held upright, 8: the other way, 3: upside down).</summary>
        private static MemoryStream Photo(int? orientation = null)
        {
            var jpeg = new MemoryStream();
            Bitmap.CreateBitmap(640, 480, Bitmap.Config.Argb8888).Compress(Bitmap.CompressFormat.Jpeg, 80, jpeg);
            var bytes = jpeg.ToArray();
            if (orientation.HasValue)
            {
                // APP1 "Exif": a big-endian TIFF header and one directory entry, Orientation (0x0112), SHORT, 1
                byte[] exif = { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0, (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8,
                    0, 1, 0x01, 0x12, 0, 3, 0, 0, 0, 1, 0, (byte)orientation.Value, 0, 0, 0, 0, 0, 0 };
                bytes = bytes.Take(2).Concat(exif).Concat(bytes.Skip(2)).ToArray();
            }
            return new MemoryStream(bytes);
        }

        [Fact]
        public void ALandscapePhotoIsScaledSoItsLongSideIsTheLargerDimension()
        {
            var bitmap = Task.ResizeImage(Photo(), Settings);
            Assert.Equal((800, 600), (bitmap.Width, bitmap.Height));
        }

        [Theory]
        [InlineData(6, 90)]
        [InlineData(8, -90)]
        [InlineData(3, 180)]
        public void TheExifOrientationSaysHowFarToTurn(int orientation, int degrees)
        {
            Assert.Equal(degrees, Task.CalculateTransform(Photo(orientation)));
        }

        [Fact]
        public void APhotoTakenUprightComesOutUpright()
        {
            var bitmap = Task.ResizeImage(Photo(6), Settings);
            Assert.True(bitmap.Height > bitmap.Width && bitmap.Width >= 600, $"{bitmap.Width} x {bitmap.Height}");
        }
    }
}
