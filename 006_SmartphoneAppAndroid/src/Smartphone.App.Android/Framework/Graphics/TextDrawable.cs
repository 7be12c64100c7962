using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;
using Smartphone.App.Android.Framework.Util;

namespace Smartphone.App.Android.Framework.Graphics
{
    /// <summary>
    /// Draws one icon-font glyph, or for the Colour style the name string, centred in its bounds.
    /// </summary>
    public class TextDrawable : Drawable
    {
        /// <summary>
        /// Each constructor sets only one of these. The other keeps its default: '\0' for the char,
        /// null for the name.
        /// </summary>
        private readonly char _c;
        private readonly string _drawablename;

        private readonly TextPaint _paint = new TextPaint(PaintFlags.AntiAlias);
        private readonly VectorFontStyle? _vectorStyle;
        /// <summary>
        /// When set, this replaces the bounds height for both the text size and the vertical
        /// centring.
        /// </summary>
        private readonly int? _fixedHeight;

        /// <summary>
        /// When true, colour filters are ignored both here and in SetColor. Only the paint colour
        /// changes.
        /// </summary>
        public bool ManualColor { get; set; }

        /// <summary>
        /// A drawable used to display a vector font character.
        /// </summary>
        /// <param name="char">The character to be used for the drawable.</param>
        /// <param name="typeface">The font to draw the drawable with.</param>
        /// <param name="vectorStyle">The style of the icon font to be used.</param>
        public TextDrawable(char @char, Typeface typeface = null, VectorFontStyle? vectorStyle = null)
            : this(@char, Color.White, typeface, vectorStyle)
        {
        }

        /// <summary>
        /// A drawable used to display a vector font character.
        /// </summary>
        /// <param name="drawablename">The name of the vector character to be used for the drawable.</param>
        /// <param name="typeface">The font to draw the drawable with.</param>
        /// <param name="vectorStyle">The style of the icon font to be used.</param>
        public TextDrawable(string drawablename, Typeface typeface = null, VectorFontStyle? vectorStyle = null)
            : this(drawablename, Color.White, typeface, vectorStyle)
        {
        }

        /// <summary>
        /// A drawable used to display a vector font character.
        /// </summary>
        /// <param name="char">The character to be used for the drawable.</param>
        /// <param name="color">The colour of the vector font character.</param>
        /// <param name="vectorStyle">The style of the icon font to be used.</param>
        public TextDrawable(char @char, Color color, VectorFontStyle? vectorStyle = null)
            : this(@char, color, null, vectorStyle)
        {
        }

        /// <summary>
        /// A drawable used to display a vector font character.
        /// </summary>
        /// <param name="drawablename">The name of the vector character to be used for the drawable.</param>
        /// <param name="color">The colour of the vector font character.</param>
        /// <param name="vectorStyle">The style of the icon font to be used.</param>
        public TextDrawable(string drawablename, Color color, VectorFontStyle? vectorStyle = null)
            : this(drawablename, color, null, vectorStyle)
        {
        }

        /// <summary>
        /// A drawable used to display a vector font character.
        /// </summary>
        /// <param name="char">The character to be used for the drawable.</param>
        /// <param name="color">The colour of the vector font character.</param>
        /// <param name="typeface">The font to draw the drawable with.</param>
        /// <param name="vectorStyle">The style of the icon font to be used.</param>
        /// <param name="fixedHeight">A fixed height to be used for scaling purposes</param>
        public TextDrawable(char @char, Color color, Typeface typeface = null, VectorFontStyle? vectorStyle = null, int? fixedHeight = null)
        {
            _c = @char;
            this._vectorStyle = vectorStyle;
            // A null typeface falls back to the vector font for the given style.
            var tf = typeface ?? FontProvider.GetVectorFont(vectorStyle);
            this._fixedHeight = fixedHeight;
            _paint.SetTypeface(tf);
            _paint.TextAlign = Paint.Align.Center;
            _paint.Color = color;
        }

        /// <summary>
        /// A drawable used to display a vector font character.
        /// </summary>
        /// <param name="drawablename">The name of the vector character to be used for the drawable.</param>
        /// <param name="color">The colour of the vector font character.</param>
        /// <param name="typeface">The font to draw the drawable with.</param>
        /// <param name="vectorStyle">The style of the icon font to be used.</param>
        /// <param name="fixedHeight">A fixed height to be used for scaling purposes</param>
        public TextDrawable(string drawablename, Color color, Typeface typeface = null, VectorFontStyle? vectorStyle = null, int? fixedHeight = null)
        {
            this._drawablename = drawablename;
            this._vectorStyle = vectorStyle;
            var tf = typeface ?? FontProvider.GetVectorFont(vectorStyle);
            this._fixedHeight = fixedHeight;
            _paint.SetTypeface(tf);
            _paint.TextAlign = Paint.Align.Center;
            _paint.Color = color;
        }

        public void SetColor(Color c)
        {
            _paint.Color = c;

            if (!ManualColor)
            {
                // Skipped under ManualColor, so the paint colour alone sets the tint.
                SetColorFilter(c, PorterDuff.Mode.SrcAtop);
            }

            InvalidateSelf();
        }

        /// <summary>
        /// Used by the Android runtime when wrapping an existing Java object.
        /// </summary>
        protected TextDrawable(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void Draw(Canvas canvas)
        {
            int width = Bounds.Width();
            int height = _fixedHeight ?? Bounds.Height();
            
            // The text size comes from the smaller side. For example, 48x32 bounds give 32 before
            // FontProvider adjusts it.
            float ts = System.Math.Min(width, height) * 1.0f;
        
            _paint.TextSize = FontProvider.GetAdjustedFontSize(ts);
            
            // The Colour style draws the name, or an empty string if built from a char. Other
            // styles draw _c, which is '\0' if built from a name.
            string text = (_vectorStyle == VectorFontStyle.Colour)
                ? _drawablename ?? string.Empty
                : Char.ToString(this._c);

            // This is integer division, so odd sizes round down, e.g. width 33 gives 16.
            float px = width / 2;
            // Ascent is negative and descent positive, so subtracting half their sum moves the
            // baseline down to centre the glyph. Ascent -30 and descent 8 give py = height/2 + 11.
            float py = (height / 2) - (_paint.Descent() + _paint.Ascent()) / 2;

            canvas.DrawText(text, px, py, _paint);
        }

        public override void SetAlpha(int alpha)
        {
            _paint.Alpha = alpha;
        }

        public override void SetColorFilter(ColorFilter cf)
        {
            if (!ManualColor)
            {
                _paint.SetColorFilter(cf);
            }
        }

        public override int Opacity { get; }
    }
}
