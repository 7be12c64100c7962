/*
 * Two transparent Android views draw a scanning overlay over a camera preview: a grey mask above
 * and below a central framing band, instruction text in those bands, a tappable save label, an
 * optional torch icon and a pulsing red line across the band's middle. Each OnDraw pass works out
 * the frame from the canvas size and stores the hit rectangles for the save label and torch. While
 * scanning is active it also schedules its own next redraw, so the pulse keeps itself running.
 * OnTouchEvent reads those stored rectangles on finger-up, so a tap only registers after at least
 * one draw has stored them. Setting any text property posts a redraw. When HandleDuplicate is on
 * and CaptureEnabled is false, the pulse stops and a resume message replaces it until a tap
 * outside the buttons sets CaptureEnabled back to true.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Smartphone.App.Android.Business.Controls;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;
using System;
using ScanActivity = Smartphone.App.Android.UI.Activities.ScanActivity;

namespace Smartphone.App.Android.UI.Widget.Scanning
{
    /// <summary>
    /// Variant whose save tap also raises OnClose, and whose torch tap flips TorchState itself
    /// before reporting the new state; touch handling runs through UIHelper.RunEventHandlerSafely.
    /// </summary>
    public class SaveableOverlayView : global::Android.Views.View, ScanActivity.ICloseable
    {
        #region Constants

        /// <summary>
        /// Pixel gap between the save label and the right and bottom canvas edges; also the input
        /// for widening the save hit area after drawing.
        /// </summary>
        const int SavePadding = 40;
        /// <summary>
        /// Milliseconds between pulse frames; with eight alpha steps, one full fade cycle takes 8 ×
        /// 80 = 640 ms.
        /// </summary>
        const long AnimationDelay = 80L;
        /// <summary>
        /// Margin in pixels added on every side of the frame rectangle passed to
        /// PostInvalidateDelayed.
        /// </summary>
        const int PointSize = 6;

        #endregion Constants

        #region Private Fields

        /// <summary>
        /// Alpha ramp for the laser line, rising to opaque and falling back; scannerAlpha indexes
        /// it and wraps around.
        /// </summary>
        private readonly int[] _scannerAlpha = new int[] { 0, 64, 128, 192, 255, 192, 128, 64 };
        private Paint paint;
        private Color maskColor;
        private Color laserColor;
        /// <summary>
        /// Index into _scannerAlpha for the next frame, kept in 0..7 by the modulo in OnDraw.
        /// </summary>
        private int scannerAlpha;
        /// <summary>
        /// Touch area of the save label, rebuilt on every draw; null until the first draw with
        /// non-empty SaveButtonText.
        /// </summary>
        private Rect _saveBounds;
        /// <summary>
        /// Torch touch area, set only while ShowTorch is drawn; nothing clears it, so it stays
        /// after ShowTorch is turned off.
        /// </summary>
        private Rect _torchBounds;
        private Rect _resumeBounds;
        /// <summary>
        /// Scaled torch icons, decoded on the first draw with ShowTorch and reused afterwards.
        /// </summary>
        private global::Android.Graphics.Bitmap _torchOffBitmap;
        private global::Android.Graphics.Bitmap _torchOnBitmap;
        private string _topText;
        private string _bottomText;
        private string _saveButtonText;
        private string _resumeText;
        #endregion Private Fields

        #region Public Constructors

        public SaveableOverlayView(Context context) : base(context)
        {
            paint = new Paint(PaintFlags.AntiAlias);
            maskColor = Color.Gray;
            laserColor = Color.Red;
            scannerAlpha = 0;
            SetBackgroundColor(Color.Transparent);
            // Assigning through the properties rather than the fields also posts a redraw.
            SaveButtonText = DynamicControlHelpers.CurrentLabel(SystemMessages.SaveLabel);
            ResumeText = DynamicControlHelpers.CurrentLabel(AppMessages.ScannerDisabled);
            TopTextColor = BottomTextColor = Color.White;
            SaveButtonTextColor = ThemeProvider.Highlight;
            // Capture starts enabled, so the pulsing line is drawn from the first frame even with
            // HandleDuplicate on.
            CaptureEnabled = true;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Text centered in the band above the frame; PostInvalidate in the setter can be called
        /// from a non-UI thread.
        /// </summary>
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
                PostInvalidate();
            }
        }

        public Color BottomTextColor { get; set; }

        public string SaveButtonText
        {
            get { return _saveButtonText; }
            set
            {
                _saveButtonText = value;
                PostInvalidate();
            }
        }

        public string ResumeText
        {
            get => _resumeText; set
            {
                _resumeText = value;
                PostInvalidate();
            }
        }

        public Color SaveButtonTextColor { get; set; }

        public bool ShowTorch { get; set; }

        /// <summary>
        /// Chooses the on or off torch icon; setting it directly posts no redraw.
        /// </summary>
        public bool TorchState { get; set; }

        /// <summary>
        /// Together with CaptureEnabled, decides whether OnDraw shows the pulse or the resume text.
        /// </summary>
        public bool HandleDuplicate { get; set; }

        public bool CaptureEnabled { get; set; }
        /// <summary>
        /// Raised on finger-up inside the widened save area, before OnClose.
        /// </summary>
        public event EventHandler SaveButttonClicked;
        /// <summary>
        /// Public delegate field rather than an event; it receives the TorchState value after the
        /// flip.
        /// </summary>
        public EventHandler<bool> ToggleTorch;

        #endregion Public Properties

        #region Protected Methods
        public event Action<EventArgs> OnClose;

        /// <summary>
        /// Centered band 15/16 of the canvas width and 4/10 of its height. For a 1080×1920 canvas:
        /// w = 1012, h = 768, left = 34, top = 576, giving (34, 576, 1046, 1344). Integer division
        /// rounds each part down.
        /// </summary>
        private Rect GetFramingRect(global::Android.Graphics.Canvas canvas)
        {
            int w = canvas.Width * 15 / 16;
            int h = canvas.Height * 4 / 10;

            int left = (canvas.Width - w) / 2;
            int top = (canvas.Height - h) / 2;

            var vRect = new Rect(left, top, left + w, top + h);

            return vRect;
        }

        protected override void OnDraw(global::Android.Graphics.Canvas canvas)
        {
            // Display density scales the text sizes, so 25 becomes 50 px on a density-2 screen.
            float quarterPixel = Context.Resources.DisplayMetrics.Density;
            Rect frame = GetFramingRect(canvas);
            if (frame == null)
            {
                return;
            }

            int width = canvas.Width;
            int height = canvas.Height;
            paint.Color = maskColor;
            paint.Alpha = 100;
            // The mask covers the full width above frame.Top and below frame.Bottom + 1 at alpha
            // 100 of 255, leaving the framing band itself unmasked.
            canvas.DrawRect(0f, 0f, width, frame.Top, paint);
            canvas.DrawRect(0f, frame.Bottom + 1, width, height, paint);

            TextPaint textPaint = new TextPaint() { Color = TopTextColor, TextSize = 25f * quarterPixel };
            textPaint.SetTypeface(FontProvider.StandardTypeface);
            int middle;
            if (!string.IsNullOrEmpty(TopText))
            {
                StaticLayout staticLayout = new StaticLayout(TopText, textPaint, canvas.Width, Layout.Alignment.AlignCenter, 1.0f, 0.0f, false);
                canvas.Save();
                Rect textRect = new Rect();
                textPaint.GetTextBounds(TopText, 0, TopText.Length, textRect);
                // Vertically centers the layout in the band above the frame: with top 576 and a 60
                // px layout, it starts at y = 288 - 30 = 258.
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
                // Centers the layout in the band below the frame: with bottom 1344 on a 1920
                // canvas, the band midpoint is 1344 + 288 = 1632, minus half the layout height.
                canvas.Translate(0f, frame.Bottom + (canvas.Height - frame.Bottom) / 2 - staticLayout.Height / 2);
                staticLayout.Draw(canvas);
                canvas.Restore();
            }

            if (!string.IsNullOrEmpty(SaveButtonText))
            {
                TextPaint saveTextPaint = new TextPaint() { Color = SaveButtonTextColor, TextSize = 32f * quarterPixel };
                saveTextPaint.SetTypeface(FontProvider.LabelTypeface);
                // The layout width equals the measured text width, so AlignOpposite has no slack
                // and the text starts exactly where the bounds are placed.
                int textWidth = (int)saveTextPaint.MeasureText(SaveButtonText);
                StaticLayout staticLayout = new StaticLayout(SaveButtonText, saveTextPaint, textWidth, Layout.Alignment.AlignOpposite, 1.0f, 0.0f, false);
                canvas.Save();
                _saveBounds = new Rect();
                saveTextPaint.GetTextBounds(SaveButtonText, 0, SaveButtonText.Length, _saveBounds);
                // Puts the label's right edge SavePadding from the canvas right, and its layout
                // bottom SavePadding above the canvas bottom; setting Right afterwards makes the
                // box exactly textWidth wide.
                _saveBounds.OffsetTo(canvas.Width - (textWidth + SavePadding), canvas.Height - staticLayout.Height - SavePadding);
                _saveBounds.Right = canvas.Width - SavePadding;
                canvas.Translate(_saveBounds.Left, _saveBounds.Top);
                staticLayout.Draw(canvas);
                canvas.Restore();

                // After drawing, the hit area is widened on every side by
                // ContextExtensions.ConvertToPixels(Context, SavePadding), so it is larger than
                // the drawn label.
                int savePadding = ContextExtensions.ConvertToPixels(Context, SavePadding);
                _saveBounds = Expand(_saveBounds, savePadding);
            }

            if (ShowTorch)
            {
                // The icon edge shrinks as density grows: 500 / 2 = 250 px at density 2, and 500 /
                // 3 = 166 px at density 3. The cached bitmaps keep the size from their first
                // decode.
                int uiControlSize = (int)(500f / Resources.DisplayMetrics.Density);
                if (_torchOffBitmap == null)
                {
                    _torchOffBitmap = global::Android.Graphics.Bitmap.CreateScaledBitmap(global::Android.Graphics.BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.torch_off), uiControlSize, uiControlSize, false);
                }
                if (_torchOnBitmap == null)
                {
                    _torchOnBitmap = global::Android.Graphics.Bitmap.CreateScaledBitmap(global::Android.Graphics.BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.torch_on), uiControlSize, uiControlSize, false);
                }

                canvas.Save();
                canvas.Translate(0, 0);
                canvas.DrawBitmap(TorchState ? _torchOnBitmap : _torchOffBitmap, 10, 10, null);
                // The hit area matches the bitmap drawn at (10, 10).
                _torchBounds = new Rect(10, 10, 10 + uiControlSize, 10 + uiControlSize);
                canvas.Restore();
            }
            // Vertical midpoint of the frame; for the example frame, 384 + 576 = 960.
            middle = frame.Height() / 2 + frame.Top;
            // Same as !HandleDuplicate || CaptureEnabled: the pulse runs unless duplicate handling
            // has paused capture.
            if (!HandleDuplicate || (HandleDuplicate && CaptureEnabled))
            {
                paint.Color = laserColor;
                paint.Alpha = _scannerAlpha[scannerAlpha];
                // Advance and wrap: after index 7, the next frame uses index 0 again.
                scannerAlpha = (scannerAlpha + 1) % _scannerAlpha.Length;
                // Three-pixel-high line from middle - 1 to middle + 2, across the whole width.
                canvas.DrawRect(0f, middle - 1, width, middle + 2, paint);
                // Re-posting here keeps the animation going. When the paused branch is taken
                // nothing reschedules, so the view stays still until a property setter or a touch
                // posts an invalidate.
                PostInvalidateDelayed(AnimationDelay, frame.Left - PointSize, frame.Top - PointSize, frame.Right + PointSize, frame.Bottom + PointSize);
            }
            else if (!string.IsNullOrEmpty(ResumeText))
            {
                textPaint.Color = BottomTextColor;
                StaticLayout staticLayout = new StaticLayout(ResumeText, textPaint, canvas.Width, Layout.Alignment.AlignCenter, 1.0f, 0.0f, false);
                canvas.Save();
                Rect textRect = new Rect();
                textPaint.GetTextBounds(ResumeText, 0, ResumeText.Length, textRect);
                // The resume text starts at the frame midpoint, where the laser line would be.
                canvas.Translate(0f, middle-1);
                staticLayout.Draw(canvas);
                canvas.Restore();
            }
            base.OnDraw(canvas);
        }

        private Rect Expand(Rect r, int size)
        {
            return new Rect(r.Left - size, r.Top - size, r.Right + size, r.Bottom + size);
        }

        /// <summary>
        /// The event body runs inside UIHelper.RunEventHandlerSafely, and its bool result becomes
        /// the return value.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            return UIHelper.RunEventHandlerSafely<bool>(() =>
            {
                if (e != null)
                {
                    switch (e.Action)
                    {
                        case MotionEventActions.Down:
                            // Claiming Down makes Android deliver the matching Up to this view;
                            // without it no tap would be seen.
                            return true;
                        case MotionEventActions.Up:
                            // The checks are ordered: save area first, then torch, so where they
                            // overlap the save action wins; a tap outside both only resumes
                            // capture.
                            if (_saveBounds != null && _saveBounds.Contains((int)e.GetX(), (int)e.GetY()))
                            {
                                SaveButttonClicked?.Invoke(this, EventArgs.Empty);
                                OnClose?.Invoke(EventArgs.Empty);
                            }
                            else if (_torchBounds != null && _torchBounds.Contains((int)e.GetX(), (int)e.GetY()))
                            {
                                // The new state is passed to ToggleTorch; no invalidate is posted
                                // here.
                                TorchState = !TorchState;
                                ToggleTorch?.Invoke(this, TorchState);
                            }
                            else if (HandleDuplicate && !CaptureEnabled)
                            {
                                CaptureEnabled = true;
                                // A redraw is needed because the paused state scheduled no further
                                // frames.
                                PostInvalidate();
                            }
                            break;
                    }

                }
                // Up and all other actions also go to the base View handling.
                return base.OnTouchEvent(e);
            });
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Variant that sizes its torch icon from the screen height and lays out the save label from
    /// the left edge; its touch handler calls handlers directly and never changes TorchState.
    /// </summary>
    public class SaveableZXingOverlayView : global::Android.Views.View
    {
        #region Constants

        const int SavePadding = 40;
        const long AnimationDelay = 80L;
        const int PointSize = 6;

        #endregion Constants

        #region Private Fields

        private readonly int[] _scannerAlpha = new int[] { 0, 64, 128, 192, 255, 192, 128, 64 };
        private Paint paint;
        private Color maskColor;
        private Color laserColor;
        private int scannerAlpha;
        private Rect _saveBounds;
        private Rect _torchBounds;
        private string _topText;
        private string _bottomText;
        private string _saveButtonText;
        private string _resumeText;
        /// <summary>
        /// Torch icon edge, one twelfth of the display height in pixels: 1920 / 12 = 160.
        /// </summary>
        private int _torchHeight;
        #endregion Private Fields
        /// <summary>
        /// Raised with EventArgs.Empty; subscribers read and set TorchState themselves.
        /// </summary>
        public EventHandler ToggleTorch;
        private global::Android.Graphics.Bitmap _torchOffBitmap;
        private global::Android.Graphics.Bitmap _torchOnBitmap;
        #region Public Constructors

        public string ResumeText { get => _resumeText; set 
            {
                _resumeText = value;
                PostInvalidate();
            } }

        public bool HandleDuplicate { get; set; }
        public bool CaptureEnabled { get; set; }
        public SaveableZXingOverlayView(Context context) : base(context)
        {
            paint = new Paint(PaintFlags.AntiAlias);
            maskColor = Color.Gray;
            laserColor = Color.Red;
            scannerAlpha = 0;
            SetBackgroundColor(Color.Transparent);
            SaveButtonText = DynamicControlHelpers.CurrentLabel(SystemMessages.SaveLabel);
            ResumeText = DynamicControlHelpers.CurrentLabel(AppMessages.ScannerDisabled);
            TopTextColor = BottomTextColor = Color.White;
            SaveButtonTextColor = ThemeProvider.Highlight;
            CaptureEnabled = true;
            _torchHeight = Resources.DisplayMetrics.HeightPixels / 12;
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
                PostInvalidate();
            }
        }

        public Color BottomTextColor { get; set; }

        public string SaveButtonText
        {
            get { return _saveButtonText; }
            set
            {
                _saveButtonText = value;
                PostInvalidate();
            }
        }

        public Color SaveButtonTextColor { get; set; }

        public event EventHandler SaveButttonClicked;

        #endregion Public Properties

        #region Protected Methods
        private Rect GetFramingRect(global::Android.Graphics.Canvas canvas)
        {
            int w = canvas.Width * 15 / 16;
            int h = canvas.Height * 4 / 10;

            int left = (canvas.Width - w) / 2;
            int top = (canvas.Height - h) / 2;

            var vRect = new Rect(left, top, left + w, top + h);

            return vRect;
        }
        protected override void OnDraw(global::Android.Graphics.Canvas canvas)
        {
            float quarterPixel = Context.Resources.DisplayMetrics.Density;
            Rect frame = GetFramingRect(canvas);
            if (frame == null)
            {
                return;
            }

            int width = canvas.Width;
            int height = canvas.Height;
            paint.Color = maskColor;
            paint.Alpha = 100;
            canvas.DrawRect(0f, 0f, width, frame.Top, paint);
            canvas.DrawRect(0f, frame.Bottom + 1, width, height, paint);

            TextPaint textPaint = new TextPaint() { Color = TopTextColor, TextSize = 25f * quarterPixel };
            textPaint.SetTypeface(FontProvider.StandardTypeface);
            int middle;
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

            if (!string.IsNullOrEmpty(SaveButtonText))
            {
                TextPaint saveTextPaint = new TextPaint() { Color = SaveButtonTextColor, TextSize = 32f * quarterPixel };
                saveTextPaint.SetTypeface(FontProvider.LabelTypeface);
                // The layout spans the canvas width minus SavePadding, and AlignOpposite pushes
                // the text to the right end of that width.
                int textWidth = canvas.Width-SavePadding;
                StaticLayout staticLayout = new StaticLayout(SaveButtonText, saveTextPaint, textWidth, Layout.Alignment.AlignOpposite, 1.0f, 0.0f, false);
                canvas.Save();
                _saveBounds = new Rect();
                textPaint.GetTextBounds(SaveButtonText, 0, SaveButtonText.Length, _saveBounds);
                // The bounds run from x = 0 to textWidth, so before widening the save hit area
                // covers nearly the full width of the bottom strip.
                _saveBounds.OffsetTo(0, canvas.Height - staticLayout.Height - SavePadding);
                _saveBounds.Right = textWidth;
                canvas.Translate(_saveBounds.Left, _saveBounds.Top);
                staticLayout.Draw(canvas);
                canvas.Restore();

                int savePadding = ContextExtensions.ConvertToPixels(Context, SavePadding);
                _saveBounds = Expand(_saveBounds, savePadding);
            }

            if (ShowTorch)
            {
                if (_torchOffBitmap == null)
                {
                    _torchOffBitmap = global::Android.Graphics.Bitmap.CreateScaledBitmap(global::Android.Graphics.BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.torch_off), _torchHeight, _torchHeight, false);
                }
                if (_torchOnBitmap == null)
                {
                    _torchOnBitmap = global::Android.Graphics.Bitmap.CreateScaledBitmap(global::Android.Graphics.BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.torch_on), _torchHeight, _torchHeight, false);
                }

                canvas.Save();
                canvas.Translate(0, 0);
                canvas.DrawBitmap(TorchState ? _torchOnBitmap : _torchOffBitmap, 10, 10, null);
                _torchBounds = new Rect(10, 10, 10 + _torchHeight, 10 + _torchHeight);
                canvas.Restore();
            }
            paint.Color = laserColor;
            paint.Alpha = _scannerAlpha[scannerAlpha];
            scannerAlpha = (scannerAlpha + 1) % _scannerAlpha.Length;
            middle = frame.Height() / 2 + frame.Top;
            if (!HandleDuplicate || (HandleDuplicate && CaptureEnabled))
            {
                paint.Color = laserColor;
                paint.Alpha = _scannerAlpha[scannerAlpha];
                scannerAlpha = (scannerAlpha + 1) % _scannerAlpha.Length;
                canvas.DrawRect(0f, middle - 1, width, middle + 2, paint);
                PostInvalidateDelayed(AnimationDelay, frame.Left - PointSize, frame.Top - PointSize, frame.Right + PointSize, frame.Bottom + PointSize);
            }
            else if (!string.IsNullOrEmpty(ResumeText))
            {
                textPaint.Color = BottomTextColor;
                StaticLayout staticLayout = new StaticLayout(ResumeText, textPaint, canvas.Width, Layout.Alignment.AlignCenter, 1.0f, 0.0f, false);
                canvas.Save();
                Rect textRect = new Rect();
                textPaint.GetTextBounds(ResumeText, 0, ResumeText.Length, textRect);
                canvas.Translate(0f, middle - 1);
                staticLayout.Draw(canvas);
                canvas.Restore();
            }
            base.OnDraw(canvas);
        }
        public bool ShowTorch { get; set; }
        public bool TorchState { get; set; }
        private Rect Expand(Rect r, int size)
        {
            return new Rect(r.Left - size, r.Top - size, r.Right + size, r.Bottom + size);
        }

        /// <summary>
        /// Unlike the other view, this runs without a wrapper and copies the save handler to a
        /// local before the null check.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e != null)
            {
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        return true;
                    case MotionEventActions.Up:
                        EventHandler saveButttonClicked = SaveButttonClicked;
                        // A tap in the save area with no subscriber falls through to the torch and
                        // resume checks.
                        if (_saveBounds != null && _saveBounds.Contains((int)e.GetX(), (int)e.GetY()) && saveButttonClicked != null)
                        {
                            saveButttonClicked(this, EventArgs.Empty);
                        }
                        else if (_torchBounds != null && _torchBounds.Contains((int)e.GetX(), (int)e.GetY()) && ToggleTorch != null)
                        {
                            ToggleTorch(this, EventArgs.Empty);
                        }
                        else if(HandleDuplicate && !CaptureEnabled)
                        {
                            CaptureEnabled = true;
                            PostInvalidate();
                        }
                        break;
                }

            }
            return base.OnTouchEvent(e);
        }

        #endregion Protected Methods
    }
}
