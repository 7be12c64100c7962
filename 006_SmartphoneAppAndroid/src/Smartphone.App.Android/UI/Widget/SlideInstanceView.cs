/*
 * Row of circles that marks which slide is shown and which other slides were changed. The
 * constructor fixes the slide count, and SetSelected and SetModified update the per-slide flags.
 * OnSizeChanged centres the row horizontally. OnDraw paints one circle per slide, preferring the
 * selected colour over the modified colour and the modified colour over the normal one.
 */
#region paket

using Android.Content;
using Android.Graphics;
using Smartphone.App.Android.Framework.Theming;
using View = Android.Views.View;

#endregion paket

namespace Smartphone.App.Android.UI.Widget
{
    public class SlideInstanceView : View
    {
        #region Fields (10)

        private const int VerticalPadding = 4;
        private const int Padding = 12;
        private const int Size = 30;

        private readonly int _numberSlides;
        /// <summary>
        /// One flag per slide. Its index range of 0 to numberSlides - 1 matches the loop in OnDraw.
        /// </summary>
        private readonly bool[] _modifiedLookup;
        private readonly Paint _selectedPaint;
        private readonly Paint _normalPaint;
        private readonly Paint _modifiedPaint;

        private int _selectedSlide;
        private int _leftEdge;

        #endregion Fields

        #region Constructors (1)

        public SlideInstanceView(Context context, int numberSlides, int selectedSlide) : base(context)
        {
            _numberSlides = numberSlides;
            _selectedSlide = selectedSlide;
            _normalPaint = new Paint {Color = ThemeProvider.ButtonColor};
            _selectedPaint = new Paint {Color = ThemeProvider.ButtonPressedColor}; 
            _modifiedPaint = new Paint {Color = Color.Crimson};
            _modifiedLookup = new bool[numberSlides];
        }

        #endregion Constructors

        #region Methods (5)

        // Public Methods (2) 

        public void SetSelected(int selected)
        {
            // Out-of-range indexes are ignored. Selecting a slide also clears its modified mark,
            // so it shows the normal colour once another slide is selected.
            if (selected >= 0 && selected < _modifiedLookup.Length)
            {
                _modifiedLookup[selected] = false;
                _selectedSlide = selected;
                Invalidate();
            }
        }

        public void SetModified(int position)
        {
            // The selected slide is never marked. No redraw is requested here, so the crimson mark
            // appears on the next draw.
            if (position != _selectedSlide && position >= 0 && position < _modifiedLookup.Length)
            {
                _modifiedLookup[position] = true;
            }
        }

        // Protected Methods (3) 

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            // Example: 5 slides need 4 * 12 + 5 * 30 = 198 pixels. At width 400, the first centre
            // is 400/2 - 198/2 + 15 = 116, and the next centres follow every 42 pixels. Until the
            // first size change, the left edge is 0.
            var totalWidth = (_numberSlides - 1) * Padding + _numberSlides * Size;
            _leftEdge = w / 2 - totalWidth / 2 + Size / 2;

            base.OnSizeChanged(w, h, oldw, oldh);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int w = ResolveSizeAndState(MeasureSpec.GetSize(widthMeasureSpec), widthMeasureSpec, 1);            

            // Height is one circle plus the vertical padding above and below, 38 pixels in all,
            // plus the view's own padding.
            int minh = PaddingTop + PaddingBottom + (Size + VerticalPadding * 2);
            int h = ResolveSizeAndState(minh, heightMeasureSpec, 1);            

            SetMeasuredDimension(w, h);
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (_numberSlides > 0) // would be odd if it was 0...
            {
                for (int i = 0; i < _numberSlides; i++)
                {
                    var location = _leftEdge + i * (Padding + Size);

                    var paint = _normalPaint;
                    if (i == _selectedSlide)
                    {
                        paint = _selectedPaint;
                    }
                    else if (_modifiedLookup[i])
                    {
                        paint = _modifiedPaint;
                    }

                    // Addition binds tighter than the shift, so the centre y is 38 >> 1 = 19 and
                    // the radius is 15.
                    canvas.DrawCircle(location, Size + VerticalPadding * 2 >> 1, Size >> 1, paint);
                }
            }

            base.OnDraw(canvas);
        }

        #endregion Methods
    }
}
