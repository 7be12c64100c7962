/*
 * A transparent GLSurfaceView subclass paints text and three touch targets over an AR scene: top
 * and bottom instruction text, a Done label near the bottom, and plus and minus glyph buttons near
 * the top-left. OnMeasure sizes the glyph buttons from the measured width. OnDraw places the Done
 * label and records its rectangle. The public Is…Tapped methods test a MotionEvent against those
 * stored rectangles. The view has no touch override of its own, so callers pass events in and keep
 * the tapped state in the PlusTapped, MinusTapped and DoneTapped flags.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Opengl;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Smartphone.App.Android.Business.Controls;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;
using System.Linq;

namespace Smartphone.App.Android.UI.Ar
{
    public class ArBoxOverlayView : GLSurfaceView
    {
        #region Constants

        const int SavePadding = 40;
        #endregion Constants

        #region Private Fields
        private Paint paint;
        private Color maskColor;
        private int scannerAlpha;
        /// <summary>
        /// Done hit area, recreated on every draw with non-empty DoneButtonText; until then it is
        /// null and IsDoneTapped returns false.
        /// </summary>
        private Rect _doneBounds;
        private string _topText;
        private string _bottomText;
        private string _doneButtonText;
        private Bitmap _torchOffBitmap;
        private Bitmap _torchOnBitmap;
        private Rect _plusBounds;
        private Rect _minusBounds;
        private Drawable _plusImage;
        private Drawable _minusImage;
        #endregion Private Fields
        public System.EventHandler ToggleTorch;

        /// <summary>
        /// Plain flags that this class never sets; callers record taps here, and ButtonTouched
        /// reports whether any is set.
        /// </summary>
        public bool PlusTapped { get; set; }

        public bool MinusTapped { get; set; }

        public bool DoneTapped { get; set; }

        public bool ButtonTouched => PlusTapped || MinusTapped || DoneTapped;

        #region Public Constructors

        /// <summary>
        /// Only the attribute-set constructor below creates the paint and glyph drawables; this one
        /// leaves them null, so OnMeasure skips the button layout.
        /// </summary>
        public ArBoxOverlayView(Context context) : base(context)
        {

        }
        public ArBoxOverlayView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            paint = new Paint(PaintFlags.AntiAlias);
            maskColor = Color.Gray;
            scannerAlpha = 0;
            SetBackgroundColor(Color.Transparent);
            // First() takes the first entry of SystemMessages.DoneLabel and throws if the sequence
            // is empty.
            DoneButtonText = SystemMessages.DoneLabel.First().LabelText;
            TopTextColor = BottomTextColor = Color.White;
            SaveButtonTextColor = Color.AliceBlue;
            // Each glyph gets its own builder; the white SrcAtop filter recolors the glyph's drawn
            // pixels.
            GlyphiconDrawableBuilder builder = new GlyphiconDrawableBuilder(context, VectorFontStyle.Outline, true);
            _plusImage = builder.Button((char)0xE145).Build();
            _plusImage.SetColorFilter(Color.White, PorterDuff.Mode.SrcAtop);
            GlyphiconDrawableBuilder builder1 = new GlyphiconDrawableBuilder(context, VectorFontStyle.Outline, true);
            _minusImage = builder1.Button((char)0xE15B).Build();
            _minusImage.SetColorFilter(Color.White, PorterDuff.Mode.SrcAtop);
        }

        /// <summary>
        /// JNI handle constructor that the Xamarin runtime uses when wrapping an existing Java
        /// object; it sets none of the fields.
        /// </summary>
        protected ArBoxOverlayView(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public string TopText
        {
            get { return _topText; }
            set
            {
                _topText = value;
                PostInvalidate();
            }
        }

        public Color TopTextColor { get; set; }

        public string BottomText
        {
            get { return _bottomText; }
            set
            {
                _bottomText = value;
                this.PostInvalidate();
            }
        }

        public Color BottomTextColor { get; set; }

        public string DoneButtonText
        {
            get { return _doneButtonText; }
            set
            {
                _doneButtonText = value;
                PostInvalidate();
            }
        }

        public Color SaveButtonTextColor { get; set; }

        #endregion Public Properties

        #region Protected Methods
        public event System.EventHandler SaveButttonClicked;
        private Rect GetFramingRect(Canvas canvas)
        {
            int w = canvas.Width * 15 / 16;
            int h = canvas.Height * 4 / 10;

            int left = (canvas.Width - w) / 2;
            int top = (canvas.Height - h) / 2;

            var vRect = new Rect(left, top, left + w, top + h);

            return vRect;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Uses the size from the width spec and ignores its mode; a zero width leaves any
            // earlier bounds in place.
            int myWidth = MeasureSpec.GetSize(widthMeasureSpec); 

            if (myWidth > 0 && _plusImage != null && _minusImage != null)
            {
                // Example: width 600 gives u = 100, so plus is at (50, 150, 150, 200) and minus is
                // shifted right by u to (150, 150, 250, 200). Each button is u wide and u - 50
                // tall, and OffsetTo on the plus rect leaves it where it already is.
                int u = myWidth / 6;
                _plusBounds = new Rect(50, 150, 50 + u, 100 + u);
                _plusBounds.OffsetTo(50, 150);
                // The same rectangles serve as drawable bounds and as hit areas for IsPlusTapped
                // and IsMinusTapped.
                _plusImage.Bounds = _plusBounds;

                _minusBounds = new Rect(50, 150, 50 + u, 100 + u);
                _minusBounds.OffsetTo(50+u, 150);
                _minusImage.Bounds = _minusBounds;
            }
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected override void OnDraw(global::Android.Graphics.Canvas canvas)
        {
            float quarterPixel = Context.Resources.DisplayMetrics.Density;
            Rect frame = GetFramingRect(canvas);
            if (frame == null)
            {
                return;
            }

            
            paint.Color = maskColor;
            paint.Alpha = 100;

            TextPaint textPaint = new TextPaint() { Color = TopTextColor, TextSize = 25f * quarterPixel };
            if (!string.IsNullOrEmpty(TopText))
            {
                StaticLayout staticLayout = new StaticLayout(TopText, textPaint, canvas.Width, Layout.Alignment.AlignCenter, 1.0f, 0.0f, false);
                canvas.Save();
                Rect textRect = new Rect();
                textPaint.GetTextBounds(TopText, 0, TopText.Length, textRect);
                canvas.Translate(0f, frame.Top / 2 - staticLayout.Height / 2);
                staticLayout.Draw(canvas);
                canvas.Restore();
            }

            if (!string.IsNullOrEmpty(BottomText))
            {
                textPaint.Color = BottomTextColor;
                StaticLayout staticLayout = new StaticLayout(BottomText, textPaint, canvas.Width, Layout.Alignment.AlignCenter, 1.0f, 0.0f, false);
                canvas.Save();
                Rect textRect = new Rect();
                textPaint.GetTextBounds(BottomText, 0, BottomText.Length, textRect);
                canvas.Translate(0f, frame.Bottom + (canvas.Height - frame.Bottom) / 2 - staticLayout.Height / 2);
                staticLayout.Draw(canvas);
                canvas.Restore();
            }

            if (!string.IsNullOrEmpty(DoneButtonText))
            {
                TextPaint saveTextPaint = new TextPaint() { Color = SaveButtonTextColor, TextSize = 32f * quarterPixel };
                // The layout spans the canvas width minus SavePadding, and AlignOpposite places
                // the text at its right end; the hit box runs from x = 0 to that width.
                int textWidth = canvas.Width - SavePadding;
                StaticLayout staticLayout = new StaticLayout(DoneButtonText, saveTextPaint, textWidth, Layout.Alignment.AlignOpposite, 1.0f, 0.0f, false);
                canvas.Save();
                _doneBounds = new Rect();
                saveTextPaint.GetTextBounds(DoneButtonText, 0, DoneButtonText.Length, _doneBounds);
                _doneBounds.OffsetTo(0, canvas.Height - staticLayout.Height - SavePadding);
                _doneBounds.Right = textWidth;
                canvas.Translate(_doneBounds.Left, _doneBounds.Top);
                staticLayout.Draw(canvas);
                // The translation is undone by hand after drawing, so the buttons below are
                // positioned from the original origin.
                canvas.Translate(-_doneBounds.Left, -_doneBounds.Top);
                
            }

            // Null until OnMeasure has run with a positive width and both drawables present.
            if (_plusBounds != null)
            {
                canvas.Translate(_plusBounds.Left, _plusBounds.Top);
                _plusImage.Draw(canvas);
                canvas.Translate(-_plusBounds.Left, -_plusBounds.Top);
            }
            if (_minusBounds != null)
            {
                canvas.Translate(_minusBounds.Left, _minusBounds.Top);
                _minusImage.Draw(canvas);
                canvas.Translate(-_minusBounds.Left, -_minusBounds.Top);
            }

            base.OnDraw(canvas);
        }
        #endregion Protected Methods
        #region Public Methods
        /// <summary>
        /// Coordinates are truncated to ints; Rect.Contains includes the left and top edges and
        /// excludes the right and bottom edges.
        /// </summary>
        public bool IsPlusTapped(MotionEvent e)
        {
            if (_plusBounds != null && _plusBounds.Contains((int)e.GetX(), (int)e.GetY()))
                return true;

            return false;
        }
        public bool IsMinusTapped(MotionEvent e)
        {
            if (_minusBounds != null && _minusBounds.Contains((int)e.GetX(), (int)e.GetY()))
                return true;

            return false;
        }
        public bool IsDoneTapped(MotionEvent e)
        {
            if (_doneBounds != null && _doneBounds.Contains((int)e.GetX(), (int)e.GetY()))
                return true;
            return false;
        }
        /// <summary>
        /// Tests plus, then minus, then Done, and stops at the first hit.
        /// </summary>
        public bool IsButtonBoundsTouched(MotionEvent e)
        {
            return IsPlusTapped(e) || IsMinusTapped(e) || IsDoneTapped(e);
        }
        #endregion
    }

}
