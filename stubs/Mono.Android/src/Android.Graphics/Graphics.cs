// Stand-in for the Android graphics classes (Mono.Android), drawing for real through SkiaSharp; members the app and the bindings call only.
using System;
using System.IO;
using Android.Runtime;
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>Pixels in memory (an SKBitmap); Canvas draws into them, Compress writes them as PNG/JPEG/WebP.</summary>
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
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("width and height must be > 0");
            }
            var pixels = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
            pixels.Erase(SKColors.Transparent);
            return new Bitmap(pixels);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var result = CreateBitmap(dstWidth, dstHeight, Config.Argb8888);
            using (var canvas = new SKCanvas(result.SKBitmap))
            using (var paint = new SKPaint { IsAntialias = filter })
            {
                canvas.DrawBitmap(src.SKBitmap, new SKRect(0, 0, dstWidth, dstHeight), paint);
            }
            return result;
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

    /// <summary>Decodes images (PNG, JPEG, WebP, GIF, BMP) into bitmaps.</summary>
    public partial class BitmapFactory : Java.Lang.Object
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using (var stream = new MemoryStream(data, offset, length))
            {
                return DecodeStream(stream, null, opts);
            }
        }

        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            // the codec owns the stream it reads and disposes it; Android leaves the caller's stream open
            using (var codec = SKCodec.Create(Copy(stream)))
            {
                if (codec == null)
                {
                    return null;
                }
                int sample = Math.Max(1, opts?.InSampleSize ?? 1);
                if (opts != null)
                {
                    opts.OutWidth = codec.Info.Width / sample;
                    opts.OutHeight = codec.Info.Height / sample;
                    if (opts.InJustDecodeBounds)
                    {
                        return null;
                    }
                }
                var full = SKBitmap.Decode(codec);
                if (full == null)
                {
                    return null;
                }
                if (full.ColorType != SKColorType.Rgba8888)
                {
                    var converted = full.Copy(SKColorType.Rgba8888);
                    full.Dispose();
                    full = converted;
                }
                if (sample == 1)
                {
                    return new Bitmap(full);
                }
                var scaled = full.Resize(new SKImageInfo(Math.Max(1, full.Width / sample), Math.Max(1, full.Height / sample), SKColorType.Rgba8888, SKAlphaType.Premul), new SKSamplingOptions(SKFilterMode.Linear));
                full.Dispose();
                return new Bitmap(scaled);
            }
        }

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName))
            {
                return null;
            }
            using (var stream = File.OpenRead(pathName))
            {
                return DecodeStream(stream, null, opts);
            }
        }

        /// <summary>The image of a drawable resource; a blank 48×48 placeholder where the art is an XML drawable or missing.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => DecodeResource(res, id, null);

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts)
        {
            var path = Android.Content.Res.Resources.Find(id)?.Path;
            var bitmap = path != null && !path.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? DecodeFile(path, opts) : null;
            if (bitmap == null && opts?.InJustDecodeBounds != true)
            {
                bitmap = Bitmap.CreateBitmap(48, 48, Bitmap.Config.Argb8888);
            }
            return bitmap;
        }

        private static MemoryStream Copy(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            return copy;
        }

        public partial class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }

            public bool InMutable { get; set; }

            public Bitmap.Config InPreferredConfig { get; set; }

            public int InSampleSize { get; set; }

            public bool InScaled { get; set; }

            public int OutHeight { get; set; }

            public int OutWidth { get; set; }
        }
    }

    /// <summary>A surface to draw on: a bitmap's pixels or a PDF page, through an SKCanvas.</summary>
    public partial class Canvas : Java.Lang.Object
    {
        private SKCanvas _canvas;

        public Canvas(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Canvas(Bitmap bitmap)
        {
            SetBitmap(bitmap);
        }

        internal Canvas(SKCanvas canvas, int width, int height)
        {
            _canvas = canvas;
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>The current transformation: a copy when read; setting it replaces the canvas's transformation.</summary>
        public Matrix Matrix
        {
            get => new Matrix(_canvas?.TotalMatrix ?? SKMatrix.Identity);
            set => SKCanvas.SetMatrix(value?.SKMatrix ?? SKMatrix.Identity);
        }

        internal SKCanvas SKCanvas => _canvas ?? throw new InvalidOperationException("The canvas has no bitmap to draw on");

        public void SetBitmap(Bitmap bitmap)
        {
            _canvas?.Dispose();
            _canvas = new SKCanvas(bitmap.SKBitmap);
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        public int Save() => SKCanvas.Save();

        public void Restore() => SKCanvas.Restore();

        public void Translate(float dx, float dy) => SKCanvas.Translate(dx, dy);

        public void DrawColor(Color color) => SKCanvas.Clear(color.ToSKColor());

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            using (var skPaint = paint?.ToSKPaint() ?? new SKPaint())
            {
                SKCanvas.DrawBitmap(bitmap.SKBitmap, left, top, skPaint);
            }
        }

        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
        {
            using (var skPaint = paint?.ToSKPaint() ?? new SKPaint())
            {
                var source = src?.ToSKRect() ?? new SKRect(0, 0, bitmap.Width, bitmap.Height);
                SKCanvas.DrawBitmap(bitmap.SKBitmap, source, dst.ToSKRect(), skPaint);
            }
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint) => Draw(paint, p => SKCanvas.DrawCircle(cx, cy, radius, p));

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) => Draw(paint, p => SKCanvas.DrawLine(startX, startY, stopX, stopY, p));

        public void DrawRect(float left, float top, float right, float bottom, Paint paint) => Draw(paint, p => SKCanvas.DrawRect(new SKRect(left, top, right, bottom), p));

        public void DrawRect(Rect r, Paint paint) => Draw(paint, p => SKCanvas.DrawRect(r.ToSKRect(), p));

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) => Draw(paint, p => SKCanvas.DrawRoundRect(rect.ToSKRect(), rx, ry, p));

        public void DrawOval(RectF oval, Paint paint) => Draw(paint, p => SKCanvas.DrawOval(oval.ToSKRect(), p));

        public void DrawPath(Path path, Paint paint) => Draw(paint, p => SKCanvas.DrawPath(path.SKPath, p));

        public void DrawText(string text, float x, float y, Paint paint)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            using (var font = paint.ToSKFont())
            using (var skPaint = paint.ToSKPaint())
            {
                SKCanvas.DrawText(text, x, y, paint.TextAlign.ToSKTextAlign(), font, skPaint);
            }
        }

        private static void Draw(Paint paint, Action<SKPaint> draw)
        {
            using (var skPaint = paint.ToSKPaint())
            {
                draw(skPaint);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Width != 0)
            {
                _canvas?.Flush();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A transformation of coordinates (an SKMatrix).</summary>
    public partial class Matrix : Java.Lang.Object
    {
        public Matrix()
        {
            SKMatrix = SKMatrix.Identity;
        }

        internal Matrix(SKMatrix matrix)
        {
            SKMatrix = matrix;
        }

        internal SKMatrix SKMatrix { get; private set; }

        public void SetScale(float sx, float sy, float px, float py) => SKMatrix = SKMatrix.CreateScale(sx, sy, px, py);
    }

    /// <summary>A shape of lines and curves.</summary>
    public partial class Path : Java.Lang.Object
    {
        public Path()
        {
        }

        internal SKPath SKPath { get; } = new SKPath();

        public void MoveTo(float x, float y) => SKPath.MoveTo(x, y);

        public void LineTo(float x, float y) => SKPath.LineTo(x, y);

        public void QuadTo(float x1, float y1, float x2, float y2) => SKPath.QuadTo(x1, y1, x2, y2);

        public void Reset() => SKPath.Reset();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SKPath.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public partial class Point : Java.Lang.Object
    {
        public Point()
        {
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }

        public override bool Equals(object obj) => obj is Point other && other.X == X && other.Y == Y;

        public override int GetHashCode() => X * 31 + Y;

        public override string ToString() => $"Point({X}, {Y})";
    }

    public partial class PointF : Java.Lang.Object
    {
        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public override bool Equals(object obj) => obj is PointF other && other.X == X && other.Y == Y;

        public override int GetHashCode() => X.GetHashCode() * 31 + Y.GetHashCode();

        public override string ToString() => $"PointF({X}, {Y})";
    }

    public sealed partial class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public bool Contains(int x, int y) => Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;

        public void OffsetTo(int newLeft, int newTop)
        {
            Right += newLeft - Left;
            Bottom += newTop - Top;
            Left = newLeft;
            Top = newTop;
        }

        internal SKRect ToSKRect() => new SKRect(Left, Top, Right, Bottom);

        public override bool Equals(object obj) => obj is Rect other && other.Left == Left && other.Top == Top && other.Right == Right && other.Bottom == Bottom;

        public override int GetHashCode() => ((Left * 31 + Top) * 31 + Right) * 31 + Bottom;

        public override string ToString() => $"Rect({Left}, {Top} - {Right}, {Bottom})";
    }

    public sealed partial class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }

        internal SKRect ToSKRect() => new SKRect(Left, Top, Right, Bottom);
    }

    public enum Format
    {
        Rgba8888 = 1,
    }
}
