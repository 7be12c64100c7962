// Stand-in for ZXing.Mobile.BarcodeWriter (ZXing.Net.Mobile): encodes with ZXing.Net and renders the bit matrix into an Android Bitmap.
using ZXing.Common;
using ZXing.Rendering;
using Bitmap = Android.Graphics.Bitmap;

namespace ZXing.Mobile
{
    public class BarcodeWriter : BarcodeWriter<Bitmap>
    {
        public BarcodeWriter()
        {
            Renderer = new BitmapRenderer();
        }
    }

    /// <summary>Draws set modules black and the rest white, one pixel a module of the matrix ZXing.Net sized to the options.</summary>
    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        private const uint Black = 0xFF000000;
        private const uint White = 0xFFFFFFFF;

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content) => Render(matrix, format, content, null);

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var pixels = new SkiaSharp.SKBitmap(matrix.Width, matrix.Height, SkiaSharp.SKColorType.Rgba8888, SkiaSharp.SKAlphaType.Premul);
            for (var y = 0; y < matrix.Height; y++)
            {
                for (var x = 0; x < matrix.Width; x++)
                {
                    pixels.SetPixel(x, y, new SkiaSharp.SKColor(matrix[x, y] ? Black : White));
                }
            }

            return new Bitmap(pixels);
        }
    }
}
