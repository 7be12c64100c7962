/*
 * Signature pad that adds on-canvas clear and done buttons, an optional padlock marker and an
 * optional text line to the base drawing view. OnMeasure lays out the button, padlock and text
 * rectangles from the available size, and OnDraw paints them over the strokes drawn by the base
 * class. OnTouchEvent routes each touch either to a button or to the base stroke methods. A button
 * press is remembered in a selected flag on Down and only acts if the finger is still inside that
 * button on Up. Done raises Complete; clear wipes the strokes and can remove the padlock.
 */
#region paket

using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.Core.Business.Configuration.Controls;
using System;
using System.Linq;

#endregion paket

namespace Smartphone.App.Android.UI.Widget
{
    public class SignatureViewFull : SignatureView
    {
        #region Fields (11)

        private readonly Context _context;
        private Drawable _clearImage;
        private Rect _clearBounds;
        private Drawable _doneImage;
        private Rect _doneBounds;
        private Drawable _padlockImage;
        private Rect _padlockBounds;
        private Rect _textBounds;
        private TextPaint _textPaint;
        /// <summary>
        /// Set on Down over a button. While either flag is set, Move events draw nothing and Up
        /// acts on the button instead of ending a stroke.
        /// </summary>
        private bool _clearSelected;
        private bool _doneSelected;

        #endregion Fields

        #region Constructors (1)

        public SignatureViewFull(Context c) : base(c)
        {
            _context = c;

            // Each glyph gets its own builder. The three drawables are built once here and only
            // positioned later in OnMeasure.
            var clearBuilder = new GlyphiconDrawableBuilder(_context, VectorFontStyle.RoundedOutlines, true);
            _clearImage = clearBuilder.Button('\uE872').Build();
            // Both buttons get a null state here and again after each release; the pressed state
            // is set only while a touch is held on them.
            _clearImage.SetState(null);

            var doneBuilder = new GlyphiconDrawableBuilder(_context, VectorFontStyle.RoundedOutlines, true);
            _doneImage = doneBuilder.Button('\uE876').Build();
            _doneImage.SetState(null);

            var padlockBuilder = new GlyphiconDrawableBuilder(_context, VectorFontStyle.RoundedOutlines, true);
            _padlockImage = padlockBuilder.Button('\uE897').Build();
            // The padlock is tinted with the theme's validation colour.
            _padlockImage.SetColorFilter(ThemeProvider.ValidationIndicatorColor, PorterDuff.Mode.SrcAtop);
        }

        #endregion Constructors

        #region Events and Delegates (1)

        public event EventHandler Complete;

        #endregion Events and Delegates

        #region Properties (2)

        public string DisplayText { get; set; }

        public int TextSize { get; set; }

        #endregion Properties

        #region Methods (3)

        // Protected Methods (2) 

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int width = MeasureSpec.GetSize(widthMeasureSpec);
            int height = MeasureSpec.GetSize(heightMeasureSpec);

            // Zero sizes skip layout and leave the bounds as they were, which is null before the
            // first real layout. Drawing and hit tests skip null bounds.
            if (width != 0 && height != 0)
            {
                // buttons
                var iconDimension = width / 8;
                // Buttons are squares one eighth of the width, placed along the bottom. For
                // example, width 800 and height 1200 give 100-pixel icons with their top at 1200 -
                // 105 = 1095, clear at x 0 and done at x 800 - 102 = 698.
                var bottomMargin = iconDimension;

                int buttonsPositionY = height - (bottomMargin + 5);
                int clearButtonPositionX = width - (iconDimension + 2);

                _clearBounds = new Rect(0, 0, iconDimension, bottomMargin);
                _clearBounds.OffsetTo(0, buttonsPositionY);
                _clearImage.Bounds = _clearBounds;

                _doneBounds = new Rect(0, 0, iconDimension, bottomMargin);
                _doneBounds.OffsetTo(clearButtonPositionX, buttonsPositionY);
                _doneImage.Bounds = _doneBounds;

                // lock control name
                if (_lockScreen)
                {
                    // The padlock sits at the top-left, one twelfth of the width wide. Its
                    // rectangle starts at y 4, so it is 4 pixels shorter than it is wide.
                    var lockDimension = width / 12;

                    _padlockBounds = new Rect(0, 4, lockDimension, lockDimension);
                    _padlockBounds.OffsetTo(0, 4);
                    _padlockImage.Bounds = _padlockBounds;
                }

                // optional text message
                if (!string.IsNullOrEmpty(DisplayText))
                {
                    // Only the paint and an empty rectangle are prepared here; the text is laid
                    // out in OnDraw. TextSize is multiplied by the display density, so 16 at
                    // density 2 gives a 32-pixel font.
                    _textBounds = new Rect();
                    _textPaint = new TextPaint();
                    var scale = Context.Resources.DisplayMetrics.Density;
                    _textPaint.TextSize = TextSize * scale;
                }
            }

            // The measured height is always 5 pixels less than the spec size.
            SetMeasuredDimension(width, height - 5);
        }

        protected override void OnDraw(Canvas canvas)
        {
            // Strokes are painted by the base class first, so the buttons, padlock and text appear
            // on top.
            base.OnDraw(canvas);

            if (_clearBounds != null)
            {
                // Each translation is reversed right after drawing, so the next item starts from
                // the canvas origin.
                canvas.Translate(_clearBounds.Left, _clearBounds.Top);
                _clearImage.Draw(canvas);
                canvas.Translate(-_clearBounds.Left, -_clearBounds.Top);
            }

            if (_doneBounds != null)
            {
                canvas.Translate(_doneBounds.Left, _doneBounds.Top);
                _doneImage.Draw(canvas);
                canvas.Translate(-_doneBounds.Left, -_doneBounds.Top);
            }

            if (_padlockBounds != null)
            {
                canvas.Translate(_padlockBounds.Left, _padlockBounds.Top);
                _padlockImage.Draw(canvas);
                canvas.Translate(-_padlockBounds.Left, -_padlockBounds.Top);
            }

            // _textBounds is only non-null after OnMeasure saw a non-empty DisplayText, which also
            // means _textPaint exists.
            if (_textBounds != null && !string.IsNullOrEmpty(DisplayText))
            {
                _textPaint.GetTextBounds(DisplayText, 0, DisplayText.Length, _textBounds);

                // The layout wraps the text to the full canvas width and centres it, then draws it
                // 10 pixels above the bottom edge. This translation is not reversed, so the text
                // is drawn last.
                var staticLayout = new StaticLayout(DisplayText, _textPaint, canvas.Width, Layout.Alignment.AlignCenter,
                                                    1, 1, false);

                canvas.Translate(0, canvas.Height - (staticLayout.Height + 10));
                staticLayout.Draw(canvas);
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            var x = e.GetX();
            var y = e.GetY();
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // Stops a scrolling parent from taking over the gesture while a signature is
                    // being drawn.
                    Parent.RequestDisallowInterceptTouchEvent(true);

                    // Any open soft keyboard is hidden when the pad is touched.
                    var inputMethodManager = (InputMethodManager)Application.Context.GetSystemService(Context.InputMethodService);
                    if (WindowToken != null)
                    {
                        inputMethodManager.HideSoftInputFromWindow(WindowToken, 0);
                    }

                    // Buttons are tested first, clear before done. A touch outside both starts a
                    // stroke through the base class.
                    if (_clearBounds != null && _clearBounds.Contains((int)e.GetX(), (int)e.GetY()))
                    {
                        _clearSelected = true;
                        _clearImage.SetState(new[] { global::Android.Resource.Attribute.StateEnabled, global::Android.Resource.Attribute.StatePressed });
                    }
                    else if (_doneBounds != null && _doneBounds.Contains((int)e.GetX(), (int)e.GetY()))
                    {
                        _doneSelected = true;
                        _doneImage.SetState(new[] { global::Android.Resource.Attribute.StateEnabled, global::Android.Resource.Attribute.StatePressed });
                    }
                    else
                    {
                        TouchStart(x, y);
                        Invalidate();
                    }

                    break;
                case MotionEventActions.Up:
                    // A release only triggers the button pressed on Down, and only if the finger
                    // is still inside it; sliding off cancels the press. Either way, the pressed
                    // state is reset.
                    if (_clearSelected && _clearBounds != null)
                    {
                        if (_clearBounds.Contains((int)e.GetX(), (int)e.GetY()))
                        {
                            // remove padlock when a drawn signature is cleared
                            if (_points.Any() && _lockScreen)
                            {
                                _lockScreen = false;
                                _padlockBounds = null;
                                _padlockImage = null;
                            }

                            Clear();
                            // Listeners are told that the points changed after clearing.
                            OnPointsUpdated(this, EventArgs.Empty);
                        }

                        _clearSelected = false;
                        _clearImage.SetState(null);
                    }
                    else if (_doneSelected && _doneBounds != null)
                    {
                        if (_doneBounds.Contains((int)e.GetX(), (int)e.GetY()))
                        {
                            // Complete is raised with null event args.
                            Complete?.Invoke(this, null);
                        }

                        _doneSelected = false;
                        _doneImage.SetState(null);
                    }
                    else
                    {
                        // No button was pressed, so the release finishes the current stroke and
                        // notifies listeners.
                        TouchEnd(x, y);
                        Invalidate();
                        OnPointsUpdated(this, EventArgs.Empty);
                    }
                    break;
                case MotionEventActions.Move:
                    // Movement after pressing a button is ignored so that it does not add to the
                    // signature.
                    if (!_doneSelected && !_clearSelected)
                    {
                        TouchMove(x, y);
                        Invalidate();
                    }
                    break;
            }

            // Returning true for every action keeps the following Move and Up events coming to
            // this view.
            return true;
        }

        #endregion Methods
    }
}
