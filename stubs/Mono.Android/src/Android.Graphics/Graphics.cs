// Stand-in for the Android graphics classes (Mono.Android); members the app and the bindings call only.
using System;
using Android.Runtime;
using SkiaSharp;

namespace Android.Graphics
{
    public sealed partial class Bitmap : Java.Lang.Object
    {
        internal Bitmap(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal Bitmap(SKBitmap pixels)
        {
            SKBitmap = pixels;
        }

        /// <summary>The pixels behind this bitmap; Canvas draws into them.</summary>
        internal SKBitmap SKBitmap { get; }

        public int Width => SKBitmap.Width;

        public int Height => SKBitmap.Height;

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            var pixels = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
            pixels.Erase(SKColors.Transparent);
            return new Bitmap(pixels);
        }

        public int GetPixel(int x, int y) => (int)(uint)SKBitmap.GetPixel(x, y);

        public void SetPixel(int x, int y, int color) => SKBitmap.SetPixel(x, y, new SKColor((uint)color));

        public bool Compress(CompressFormat format, int quality, System.IO.Stream stream)
        {
            var encoding = format == CompressFormat.Png ? SKEncodedImageFormat.Png : format == CompressFormat.Webp ? SKEncodedImageFormat.Webp : SKEncodedImageFormat.Jpeg;
            return SKBitmap.Encode(stream, encoding, quality);
        }

        public sealed partial class Config : Java.Lang.Object
        {
            private Config(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public static Config Argb8888 { get; } = new Config("ARGB_8888");

            public static Config Rgb565 { get; } = new Config("RGB_565");
        }

        public sealed partial class CompressFormat : Java.Lang.Object
        {
            private CompressFormat(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public static CompressFormat Jpeg { get; } = new CompressFormat("JPEG");

            public static CompressFormat Png { get; } = new CompressFormat("PNG");

            public static CompressFormat Webp { get; } = new CompressFormat("WEBP");
        }
    }

    public partial class Canvas : Java.Lang.Object
    {
        public Canvas()
        {
        }

        public Canvas(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class Typeface : Java.Lang.Object
    {
        public Typeface(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
