// Stand-in for Com.Google.Maps.Android.UI.IconGenerator (Google Maps utility library): draws a marker bubble in the chosen style with the text in it.
using Android.Content;
using SkiaSharp;

namespace Com.Google.Maps.Android.UI
{
    public partial class IconGenerator : Java.Lang.Object
    {
        public const int StyleDefault = 1;
        public const int StyleWhite = 2;
        public const int StyleRed = 3;
        public const int StyleBlue = 4;
        public const int StyleGreen = 5;
        public const int StylePurple = 6;
        public const int StyleOrange = 7;

        private int _style = StyleDefault;

        public IconGenerator(Context context)
        {
        }

        public virtual void SetStyle(int style) => _style = style;

        /// <summary>A bubble with a pointer at the bottom centre, its text in the style's text colour.</summary>
        public virtual global::Android.Graphics.Bitmap MakeIcon(string text)
        {
            using var font = new SKFont(SKTypeface.Default, 28);
            using var textPaint = new SKPaint { IsAntialias = true, Color = TextColor };
            var textWidth = font.MeasureText(text ?? string.Empty, textPaint);
            const int padding = 12;
            const int pointer = 10;
            var width = (int)textWidth + 2 * padding;
            var height = (int)font.Size + 2 * padding;

            var pixels = new SKBitmap(width, height + pointer, SKColorType.Rgba8888, SKAlphaType.Premul);
            pixels.Erase(SKColors.Transparent);
            using (var canvas = new SKCanvas(pixels))
            using (var fill = new SKPaint { IsAntialias = true, Color = BubbleColor })
            using (var path = new SKPath())
            {
                canvas.DrawRoundRect(new SKRect(0, 0, width, height), 6, 6, fill);
                path.MoveTo(width / 2f - pointer, height);
                path.LineTo(width / 2f, height + pointer);
                path.LineTo(width / 2f + pointer, height);
                path.Close();
                canvas.DrawPath(path, fill);
                canvas.DrawText(text ?? string.Empty, padding, padding + font.Size * 0.8f, SKTextAlign.Left, font, textPaint);
            }

            return new global::Android.Graphics.Bitmap(pixels);
        }

        private SKColor BubbleColor => _style switch
        {
            StyleWhite => SKColors.White,
            StyleRed => new SKColor(0xFFCC0000),
            StyleBlue => new SKColor(0xFF0099CC),
            StyleGreen => new SKColor(0xFF669900),
            StylePurple => new SKColor(0xFF9933CC),
            StyleOrange => new SKColor(0xFFFF8800),
            _ => new SKColor(0xFFEEEEEE),
        };

        private SKColor TextColor => _style == StyleRed || _style == StyleBlue || _style == StyleGreen || _style == StylePurple || _style == StyleOrange ? SKColors.White : SKColors.Black;
    }
}
