// Stand-in for Android.Graphics colours, paints, typefaces, colour filters and shaders (Mono.Android), turned into SkiaSharp's when drawing; members the app calls only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Android.Runtime;
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>An ARGB colour.</summary>
    public partial struct Color : IEquatable<Color>
    {
        private readonly uint _argb;

        public Color(int argb)
        {
            _argb = (uint)argb;
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = ((uint)(a & 0xff) << 24) | ((uint)(r & 0xff) << 16) | ((uint)(g & 0xff) << 8) | (uint)(b & 0xff);
        }

        public byte A => (byte)(_argb >> 24);

        public byte R => (byte)(_argb >> 16);

        public byte G => (byte)(_argb >> 8);

        public byte B => (byte)_argb;

        public static Color AliceBlue => new Color(unchecked((int)0xFFF0F8FF));

        public static Color Black => new Color(unchecked((int)0xFF000000));

        public static Color Blue => new Color(unchecked((int)0xFF0000FF));

        public static Color Crimson => new Color(unchecked((int)0xFFDC143C));

        public static Color DarkGray => new Color(unchecked((int)0xFFA9A9A9));

        public static Color Gray => new Color(unchecked((int)0xFF808080));

        public static Color Green => new Color(unchecked((int)0xFF008000));

        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));

        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        public static Color Transparent => new Color(0);

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public int ToArgb() => (int)_argb;

        /// <summary>Parses #RRGGBB, #AARRGGBB or a colour name (as Android does).</summary>
        public static Color ParseColor(string colorString)
        {
            if (string.IsNullOrEmpty(colorString))
            {
                throw new ArgumentException("Unknown color");
            }
            if (colorString[0] == '#')
            {
                var hex = colorString.Substring(1);
                if ((hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
                {
                    return new Color((int)(hex.Length == 6 ? value | 0xFF000000 : value));
                }
                throw new ArgumentException("Unknown color");
            }
            switch (colorString.ToLowerInvariant())
            {
                case "black":
                    return Black;
                case "white":
                    return White;
                case "red":
                    return Red;
                case "green":
                    return new Color(unchecked((int)0xFF00FF00));
                case "blue":
                    return Blue;
                case "gray":
                case "grey":
                    return new Color(unchecked((int)0xFF888888));
                case "lightgray":
                case "lightgrey":
                    return new Color(unchecked((int)0xFFCCCCCC));
                case "darkgray":
                case "darkgrey":
                    return new Color(unchecked((int)0xFF444444));
                case "yellow":
                    return new Color(unchecked((int)0xFFFFFF00));
                case "cyan":
                case "aqua":
                    return new Color(unchecked((int)0xFF00FFFF));
                case "magenta":
                case "fuchsia":
                    return new Color(unchecked((int)0xFFFF00FF));
                case "transparent":
                    return Transparent;
                default:
                    throw new ArgumentException("Unknown color");
            }
        }

        /// <summary>The HSL lightness, 0 to 1.</summary>
        public float GetBrightness()
        {
            float max = Math.Max(R, Math.Max(G, B)) / 255f;
            float min = Math.Min(R, Math.Min(G, B)) / 255f;
            return (max + min) / 2;
        }

        internal SKColor ToSKColor() => new SKColor(_argb);

        public static implicit operator int(Color color) => color.ToArgb();

        public static bool operator ==(Color left, Color right) => left._argb == right._argb;

        public static bool operator !=(Color left, Color right) => left._argb != right._argb;

        public bool Equals(Color other) => _argb == other._argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => (int)_argb;

        public override string ToString() => $"#{_argb:X8}";
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4,
        UnderlineText = 8,
        FakeBoldText = 32,
        SubpixelText = 128,
    }

    /// <summary>How to draw: colour, stroke, text size and face, filters and shader; turned into an SKPaint/SKFont at each draw.</summary>
    public partial class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        public Paint(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PaintFlags Flags { get; set; }

        public Color Color { get; set; } = Color.Black;

        public int Alpha
        {
            get => Color.A;
            set => Color = new Color(Color.R, Color.G, Color.B, value);
        }

        public bool AntiAlias
        {
            get => (Flags & PaintFlags.AntiAlias) != 0;
            set => SetFlag(PaintFlags.AntiAlias, value);
        }

        public bool Dither
        {
            get => (Flags & PaintFlags.Dither) != 0;
            set => SetFlag(PaintFlags.Dither, value);
        }

        public bool FakeBoldText
        {
            get => (Flags & PaintFlags.FakeBoldText) != 0;
            set => SetFlag(PaintFlags.FakeBoldText, value);
        }

        public bool SubpixelText
        {
            get => (Flags & PaintFlags.SubpixelText) != 0;
            set => SetFlag(PaintFlags.SubpixelText, value);
        }

        public bool UnderlineText
        {
            get => (Flags & PaintFlags.UnderlineText) != 0;
            set => SetFlag(PaintFlags.UnderlineText, value);
        }

        private Style _style = Style.Fill;

        public float StrokeWidth { get; set; }

        public Cap StrokeCap { get; set; } = Cap.Butt;

        public Join StrokeJoin { get; set; } = Join.Miter;

        public float TextSize { get; set; } = 12f;

        public Align TextAlign { get; set; } = Align.Left;

        public Typeface Typeface { get; private set; }

        public ColorFilter ColorFilter { get; private set; }

        public Shader Shader { get; private set; }

        public float FontSpacing
        {
            get
            {
                using (var font = ToSKFont())
                {
                    return font.Spacing;
                }
            }
        }

        public void SetStyle(Style style) => _style = style;

        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;

        public ColorFilter SetColorFilter(ColorFilter filter) => ColorFilter = filter;

        public Shader SetShader(Shader shader) => Shader = shader;

        public float MeasureText(string text)
        {
            using (var font = ToSKFont())
            {
                return font.MeasureText(text ?? string.Empty);
            }
        }

        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            using (var font = ToSKFont())
            {
                font.MeasureText(text.Substring(start, end - start), out SKRect measured);
                bounds.Set((int)Math.Floor(measured.Left), (int)Math.Floor(measured.Top), (int)Math.Ceiling(measured.Right), (int)Math.Ceiling(measured.Bottom));
            }
        }

        /// <summary>The distance above the baseline (negative), for the text size and face.</summary>
        public float Ascent()
        {
            using (var font = ToSKFont())
            {
                return font.Metrics.Ascent;
            }
        }

        public float Descent()
        {
            using (var font = ToSKFont())
            {
                return font.Metrics.Descent;
            }
        }

        private void SetFlag(PaintFlags flag, bool on) => Flags = on ? Flags | flag : Flags & ~flag;

        internal SKFont ToSKFont()
        {
            return new SKFont((Typeface ?? Typeface.Default).SKTypeface, TextSize)
            {
                Embolden = FakeBoldText || (Typeface?.Style & TypefaceStyle.Bold) != 0 && !(Typeface?.SKTypeface.IsBold ?? false),
                Edging = AntiAlias ? SKFontEdging.Antialias : SKFontEdging.Alias,
                Subpixel = SubpixelText,
            };
        }

        internal SKPaint ToSKPaint()
        {
            var paint = new SKPaint
            {
                Color = Color.ToSKColor(),
                IsAntialias = AntiAlias,
                IsDither = Dither,
                StrokeWidth = StrokeWidth,
                Style = _style == Style.Stroke ? SKPaintStyle.Stroke : _style == Style.FillAndStroke ? SKPaintStyle.StrokeAndFill : SKPaintStyle.Fill,
                StrokeCap = StrokeCap == Cap.Round ? SKStrokeCap.Round : StrokeCap == Cap.Square ? SKStrokeCap.Square : SKStrokeCap.Butt,
                StrokeJoin = StrokeJoin == Join.Round ? SKStrokeJoin.Round : StrokeJoin == Join.Bevel ? SKStrokeJoin.Bevel : SKStrokeJoin.Miter,
            };
            if (ColorFilter != null)
            {
                paint.ColorFilter = ColorFilter.ToSKColorFilter();
            }
            if (Shader != null)
            {
                paint.Shader = Shader.ToSKShader();
            }
            return paint;
        }

        public enum Align
        {
            Left = 0,
            Center = 1,
            Right = 2,
        }

        public enum Cap
        {
            Butt = 0,
            Round = 1,
            Square = 2,
        }

        public enum Join
        {
            Miter = 0,
            Round = 1,
            Bevel = 2,
        }

        public enum Style
        {
            Fill = 0,
            Stroke = 1,
            FillAndStroke = 2,
        }
    }

    internal static class PaintConversions
    {
        public static SKTextAlign ToSKTextAlign(this Paint.Align align) => align == Paint.Align.Center ? SKTextAlign.Center : align == Paint.Align.Right ? SKTextAlign.Right : SKTextAlign.Left;

        public static SKBlendMode ToSKBlendMode(this PorterDuff.Mode mode)
        {
            switch (mode)
            {
                case PorterDuff.Mode.Clear:
                    return SKBlendMode.Clear;
                case PorterDuff.Mode.Src:
                    return SKBlendMode.Src;
                case PorterDuff.Mode.SrcIn:
                    return SKBlendMode.SrcIn;
                case PorterDuff.Mode.SrcAtop:
                    return SKBlendMode.SrcATop;
                case PorterDuff.Mode.Multiply:
                    return SKBlendMode.Multiply;
                case PorterDuff.Mode.DstIn:
                    return SKBlendMode.DstIn;
                default:
                    return SKBlendMode.SrcOver;
            }
        }
    }

    [Flags]
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
    }

    /// <summary>A font face: the system's DejaVu fonts stand for Android's sans-serif, serif and monospace families (Debian package fonts-dejavu-core).</summary>
    public partial class Typeface : Java.Lang.Object
    {
        private static readonly string[] FontFolders = { "/usr/share/fonts/truetype/dejavu", "/usr/share/fonts/TTF", "/usr/share/fonts/dejavu" };

        private static readonly Dictionary<string, Typeface> Cache = new Dictionary<string, Typeface>();

        public Typeface(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private Typeface(SKTypeface typeface, TypefaceStyle style)
        {
            SKTypeface = typeface;
            Style = style;
        }

        internal SKTypeface SKTypeface { get; }

        public TypefaceStyle Style { get; }

        public static Typeface Default => Create((string)null, TypefaceStyle.Normal);

        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            var key = (familyName ?? "sans-serif") + "/" + style;
            lock (Cache)
            {
                if (!Cache.TryGetValue(key, out var typeface))
                {
                    typeface = new Typeface(Load(familyName, style), style);
                    Cache[key] = typeface;
                }
                return typeface;
            }
        }

        public static Typeface Create(Typeface family, TypefaceStyle style)
        {
            if (family == null)
            {
                return Create((string)null, style);
            }
            return family.Style == style ? family : new Typeface(family.SKTypeface, style);
        }

        /// <summary>A font file of the app's assets; the default face when the asset is not there.</summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            var file = System.IO.Path.Combine(Android.Content.Res.AssetManager.Directory, path);
            var typeface = File.Exists(file) ? SKTypeface.FromFile(file) : null;
            return typeface != null ? new Typeface(typeface, TypefaceStyle.Normal) : Default;
        }

        private static SKTypeface Load(string familyName, TypefaceStyle style)
        {
            bool bold = (style & TypefaceStyle.Bold) != 0;
            bool italic = (style & TypefaceStyle.Italic) != 0;
            var family = (familyName ?? "sans-serif").ToLowerInvariant();
            var name = family.Contains("mono") ? "DejaVuSansMono" : family.Contains("serif") && !family.Contains("sans") ? "DejaVuSerif" : "DejaVuSans";
            var suffix = bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : string.Empty;
            foreach (var folder in FontFolders)
            {
                foreach (var file in new[] { System.IO.Path.Combine(folder, name + suffix + ".ttf"), System.IO.Path.Combine(folder, name + ".ttf") })
                {
                    if (File.Exists(file))
                    {
                        return SKTypeface.FromFile(file);
                    }
                }
            }
            var skStyle = new SKFontStyle(bold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, italic ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright);
            return SKTypeface.FromFamilyName(family, skStyle) ?? SKTypeface.Default;
        }
    }

    /// <summary>Changes the colours a paint draws.</summary>
    public partial class ColorFilter : Java.Lang.Object
    {
        internal virtual SKColorFilter ToSKColorFilter() => null;
    }

    public partial class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            Clear = 0,
            Src = 1,
            SrcIn = 5,
            DstIn = 6,
            SrcAtop = 9,
            Multiply = 13,
        }
    }

    /// <summary>Blends one colour over what is drawn, by a Porter-Duff mode.</summary>
    public partial class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        public Color Color { get; }

        public PorterDuff.Mode Mode { get; }

        internal override SKColorFilter ToSKColorFilter() => SKColorFilter.CreateBlendMode(Color.ToSKColor(), Mode.ToSKBlendMode());
    }

    public enum BlendMode
    {
        Clear = 0,
        Src = 1,
        SrcIn = 5,
        SrcAtop = 9,
        Multiply = 24,
    }

    public partial class BlendModeColorFilter : ColorFilter
    {
        public BlendModeColorFilter(Color color, BlendMode mode)
        {
            Color = color;
            Mode = mode;
        }

        public Color Color { get; }

        public BlendMode Mode { get; }

        internal override SKColorFilter ToSKColorFilter()
        {
            var mode = Mode == BlendMode.SrcIn ? SKBlendMode.SrcIn : Mode == BlendMode.SrcAtop ? SKBlendMode.SrcATop : Mode == BlendMode.Multiply ? SKBlendMode.Multiply
                : Mode == BlendMode.Src ? SKBlendMode.Src : Mode == BlendMode.Clear ? SKBlendMode.Clear : SKBlendMode.SrcOver;
            return SKColorFilter.CreateBlendMode(Color.ToSKColor(), mode);
        }
    }

    /// <summary>Colours a paint's area by position.</summary>
    public partial class Shader : Java.Lang.Object
    {
        internal virtual SKShader ToSKShader() => null;

        public enum TileMode
        {
            Repeat = 1,
            Mirror = 2,
        }
    }

    public partial class LinearGradient : Shader
    {
        private readonly float _x0;

        private readonly float _y0;

        private readonly float _x1;

        private readonly float _y1;

        private readonly int[] _colors;

        private readonly float[] _positions;

        private readonly TileMode _tile;

        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
        {
            _x0 = x0;
            _y0 = y0;
            _x1 = x1;
            _y1 = y1;
            _colors = colors;
            _positions = positions;
            _tile = tile;
        }

        internal override SKShader ToSKShader()
        {
            var colors = Array.ConvertAll(_colors, c => new SKColor((uint)c));
            var mode = _tile == TileMode.Repeat ? SKShaderTileMode.Repeat : _tile == TileMode.Mirror ? SKShaderTileMode.Mirror : SKShaderTileMode.Clamp;
            return SKShader.CreateLinearGradient(new SKPoint(_x0, _y0), new SKPoint(_x1, _y1), colors, _positions, mode);
        }
    }
}
