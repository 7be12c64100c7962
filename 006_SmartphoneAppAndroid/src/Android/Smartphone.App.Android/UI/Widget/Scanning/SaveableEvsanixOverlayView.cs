/*
 * Draws a transparent overlay around a centered framing rectangle: a top caption in the band above
 * it, a bottom caption in the band below it, and a save label in the bottom-right corner. OnDraw
 * recomputes _saveBounds on each pass around the drawn label and enlarges it for touch;
 * OnTouchEvent hit-tests against that rectangle and raises SaveButttonClicked when a touch ends
 * inside it. The text setters request a redraw, so captions and bounds follow property changes.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Smartphone.App.Android.Business.Controls;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Framework;
using System;

namespace Smartphone.App.Android.UI.Widget.Scanning
{
    public class SaveableEvsanixOverlayView : View
    {
        /// <summary>
        /// Gap in canvas pixels between the save label and the right and bottom edges; after
        /// ConvertToPixels it is also the extra margin around the touch target.
        /// </summary>
        private const int SavePadding = 40;
        private const int PointSize = 6;

        private Rect _saveBounds;
        private string _topText;
        private string _bottomText;
        private string _saveButtonText;

        /// <summary>
        /// Null until OnDraw has run with a non-empty save label, so touches before then never
        /// count as clicks.
        /// </summary>
        public Rect SaveBounds
        {
            get { return _saveBounds; }
            set { _saveBounds = value; }
        }

        public SaveableEvsanixOverlayView(Context context)
            : base(context)
        {
            SetBackgroundColor(Color.Transparent);
            SaveButtonText = DynamicControlHelpers.CurrentLabel(SystemMessages.SaveLabel);
            TopTextColor = BottomTextColor = Color.White;
            SaveButtonTextColor = ThemeProvider.Highlight;
        }
        
        /// <summary>
        /// Setting a text calls PostInvalidate, which may be called from any thread; the color
        /// properties do not redraw by themselves and take effect on the next draw.
        /// </summary>
        public string TopText
        {
            get
            {
                return _topText;
            }
            set
            {
                _topText = value;
                PostInvalidate();
            }
        }

        public Color TopTextColor
        {
            get; set;
        }

        public string BottomText
        {
            get
            {
                return _bottomText;
            }
            set
            {
                _bottomText = value;
                PostInvalidate();
            }
        }

        public Color BottomTextColor
        {
            get; set;
        }

        public string SaveButtonText
        {
            get
            {
                return _saveButtonText;
            }
            set
            {
                _saveButtonText = value;
                PostInvalidate();
            }
        }

        public Color SaveButtonTextColor
        {
            get; set;
        }

        public event EventHandler SaveButttonClicked;

        /// <summary>
        /// Centers a rectangle 15/16 of the canvas wide and 40% tall; on a 1600x2000 canvas that is
        /// width 1500, height 800, left 50, top 600, giving (50, 600, 1550, 1400).
        /// </summary>
        Rect GetFramingRect(Canvas canvas)
        {
            var width = canvas.Width * 15 / 16;
            var height = (canvas.Height * 4) / 10;

            var left = (canvas.Width - width) / 2;
            var top = (canvas.Height - height) / 2;

            return new Rect(left, top, left + width, top + height);
        }

        protected override void OnDraw(Canvas canvas)
        {
            var density = Context.Resources.DisplayMetrics.Density;
            var framingRect = GetFramingRect(canvas);

            if (framingRect == null)
            {
                return;
            }

            var width = canvas.Width;
            var height = canvas.Height;

            // Text size is 25 scaled by screen density, so it keeps the same physical size across
            // displays.
            var topBottomTextPaint = new TextPaint
            {
                Color = TopTextColor,
                TextSize = 25 * density
            };
            topBottomTextPaint.SetTypeface(FontProvider.StandardTypeface);

            if (!string.IsNullOrEmpty(TopText))
            {
                var topLayout = new StaticLayout(TopText, topBottomTextPaint, canvas.Width,
                Layout.Alignment.AlignCenter, 1, 0, false);
                canvas.Save();
                var bounds = new Rect();
                topBottomTextPaint.GetTextBounds(TopText, 0, TopText.Length, bounds);
                // Centers the layout in the band above the frame; with a top of 600 and a layout
                // 100 high it starts at 250.
                canvas.Translate(0, framingRect.Top / 2 - topLayout.Height / 2);
                topLayout.Draw(canvas);
                canvas.Restore();
            }

            if (!string.IsNullOrEmpty(BottomText))
            {
                topBottomTextPaint.Color = BottomTextColor;
                var bottomLayout = new StaticLayout(BottomText, topBottomTextPaint, canvas.Width,
                Layout.Alignment.AlignCenter, 1, 0, false);
                canvas.Save();
                var bounds = new Rect();
                topBottomTextPaint.GetTextBounds(BottomText, 0, BottomText.Length, bounds);
                // Centers the layout in the band below the frame; with a bottom of 1400 on a
                // 2000-high canvas and a 100-high layout it starts at 1400 + 300 - 50 = 1650.
                canvas.Translate(0, framingRect.Bottom + (canvas.Height - framingRect.Bottom) / 2 - bottomLayout.Height / 2);
                bottomLayout.Draw(canvas);
                canvas.Restore();
            }

            if (!string.IsNullOrEmpty(SaveButtonText))
            {
                var saveButtonTextPaint = new TextPaint
                {
                    Color = SaveButtonTextColor,
                    TextSize = 32 * density
                };
                saveButtonTextPaint.SetTypeface(FontProvider.LabelTypeface);
                // The layout is exactly as wide as the measured text, so the label stays on one
                // line.
                var saveButtonWidth = (int)saveButtonTextPaint.MeasureText(SaveButtonText);
                var saveButtonLayout = new StaticLayout(SaveButtonText, saveButtonTextPaint, saveButtonWidth,
                Layout.Alignment.AlignOpposite, 1, 0f, false);

                canvas.Save();
                _saveBounds = new Rect();
                topBottomTextPaint.GetTextBounds(SaveButtonText, 0, SaveButtonText.Length, _saveBounds);
                // Places the label so its bottom sits SavePadding above the bottom edge and its
                // right side SavePadding in from the right edge, then pins the right edge to that
                // same inset.
                _saveBounds.OffsetTo(canvas.Width - (saveButtonWidth + SavePadding), canvas.Height - saveButtonLayout.Height - SavePadding);
                _saveBounds.Right = canvas.Width - SavePadding;
                canvas.Translate(_saveBounds.Left, _saveBounds.Top);
                saveButtonLayout.Draw(canvas);
                canvas.Restore();

                var px = Context.ConvertToPixels(SavePadding);
                // Grows the rectangle by the converted padding on every side, giving a touch
                // target larger than the visible text.
                _saveBounds = Expand(_saveBounds, px);
            }

            base.OnDraw(canvas);
        }

        private Rect Expand(Rect r, int size)
        {
            return new Rect(
                r.Left - size,
                r.Top - size,
                r.Right + size,
                r.Bottom + size
             );
        }

        /// <summary>
        /// A Down inside the save area returns true so the view receives the rest of the gesture;
        /// only an Up inside the area raises the event, after which handling falls through to the
        /// base view.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            return UIHelper.RunEventHandlerSafely(() =>
            {
                if (e != null && _saveBounds != null)
                {
                    if (_saveBounds.Contains((int)e.GetX(), (int)e.GetY()))
                    {
                        switch (e.Action)
                        {
                            case MotionEventActions.Down:
                                return true;
                            case MotionEventActions.Up:
                                SaveButttonClicked?.Invoke(this, EventArgs.Empty);
                                break;
                        }
                    }
                }
                return base.OnTouchEvent(e);
            });
        }
    }
}
