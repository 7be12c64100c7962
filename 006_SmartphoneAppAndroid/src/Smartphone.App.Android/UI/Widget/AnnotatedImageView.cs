/*
 * Hosts a touch-driven annotation editor. A tool strip of icon buttons sits across the top: tool
 * buttons on the left and undo, redo, clear and save on the right. Taps and drags below the strip
 * become numbered markers, circles, typed text or freehand strokes over an optional scaled
 * watermark image. Touch handling in OnTouchEvent records annotations in a list and strokes in
 * parallel path and point stacks. OnDraw replays them on every pass. Strokes are also serialised
 * in two text formats, a byte grid of 254 by 155 and percentages of the image area, and
 * RenderPoints rebuilds paths from the grid format when saved data is loaded.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.ImageAnnotation;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Smartphone.App.Android.UI.Widget
{
    /// <summary>
    /// Also acts as the editor-action listener for its own child EditText, so pressing Done on the
    /// keyboard reaches OnEditorAction below.
    /// </summary>
    public class AnnotatedImageView : FrameLayout, TextView.IOnEditorActionListener
    {
        readonly Context _context;
        /// <summary>
        /// Vertical offset, converted from these units to pixels with ConvertToPixels, between the
        /// view's top and the image area; annotation points are stored relative to this origin.
        /// </summary>
        const int _topImagePos = 50;
        /// <summary>
        /// Horizontal offset, converted to pixels the same way, between the view's left edge and
        /// the image area.
        /// </summary>
        const int _widthMergin = 10;
        /// <summary>
        /// Size of the image area, recomputed on every OnDraw as the canvas size minus the two
        /// offsets; the deserialiser and the percentage encoding both depend on it.
        /// </summary>
        int _imageHeight;
        int _imageWidth;

        Drawable _saveImage;
        Drawable _clearImage;
        Drawable _redoImage;
        Drawable _undoImage;

        Rect _saveBounds;
        Rect _clearBounds;
        Rect _redoBounds;
        Rect _undoBounds;

        Drawable _numberImage;
        Drawable _circleImage;
        Drawable _textImage;
        Drawable _lineImage;

        Rect _numberBounds;
        Rect _circleBounds;
        Rect _textBounds;
        Rect _lineBounds;

        PointF _currentPosition;
        /// <summary>
        /// Raw touch coordinates of the last canvas tap, unlike _currentPosition, which has the
        /// offsets subtracted; the live typing preview is drawn here.
        /// </summary>
        PointF _currentActualPosition;
        /// <summary>
        /// Holds the tap before the current one, so that a second tap while typing can commit the
        /// text at the place where typing began.
        /// </summary>
        PointF _previousPosition;
        bool _startTyping;

        AnnotateEditText _editText;
        int _currentNumber;
        Paint _numberPaint;
        Paint _circlePaint;

        AnnotationType _currentAnnotationType;

        /// <summary>
        /// Maps each tool type to its glyph; filled in the constructor, one entry per tool.
        /// </summary>
        readonly Dictionary<AnnotationType, Drawable> _buttons;
        readonly List<ImageAnnotation> _imageAnnotations;
        /// <summary>
        /// Undo moves annotations here and Redo moves them back; the two path and point stacks
        /// below change only for line annotations, which keeps them matched to the line entries.
        /// </summary>
        readonly Stack<ImageAnnotation> _redoStack;
        readonly Stack<Path> _redoPaths;
        readonly Stack<Path> _stackPaths;
        readonly List<PointF> _currentPoints;
        readonly Stack<List<PointF>> _stackPoints;
        readonly Stack<List<PointF>> _redoStackPoints;
        Path _currentPath;
        /// <summary>
        /// Stays false until the first Up in line mode, which is the release of the line button
        /// itself; only later Ups end a stroke.
        /// </summary>
        bool _start;

        /// <summary>
        /// Serialised annotations passed to the constructor, turned into objects once by
        /// PopulateExistingData.
        /// </summary>
        private JArray _existingData;
        private bool _drewExistingData;

        /// <summary>
        /// Raised when save is tapped; the handler receives the live annotation list, not a copy,
        /// along with the current image size.
        /// </summary>
        public EventHandler<AnnotatedEventArgs> Complete;

        Bitmap _drawBitmap;
        Canvas _bitmapCanvas;
        Paint _drawPaint;

        /// <summary>
        /// Counts moves that pass the canvas check, so only every fifth one triggers a redraw.
        /// </summary>
        int _movecount;

        readonly Paint _paint;

        /// <summary>
        /// Default input for the two point converters when no list is given.
        /// </summary>
        readonly List<PointF> _points = new List<PointF>();

        public Bitmap WatermarkBitmap { get; set; }
        private Bitmap _watermarkBitmapScaled;

        public AnnotationType SupportedAnnotations { get; set; }

        /// <summary>
        /// Builds every glyph, paint and the hidden text box up front; metadata may be null, in
        /// which case nothing is preloaded.
        /// </summary>
        public AnnotatedImageView(Context context, JArray metadata) : base(context)
        {
            // Round caps and joins keep the quadratic stroke segments smooth where they meet.
            _paint = new Paint
            {
                StrokeCap = Paint.Cap.Round,
                StrokeJoin = Paint.Join.Round,
                AntiAlias = true,
                Dither = true,
                StrokeWidth = 2f,
                Color = Color.Black
            };

            _paint.SetStyle(Paint.Style.Stroke);

            _context = context;
            _imageAnnotations = new List<ImageAnnotation>();
            _buttons = new Dictionary<AnnotationType, Drawable>();

            _redoStack = new Stack<ImageAnnotation>();
            _redoPaths = new Stack<Path>();
            _stackPaths = new Stack<Path>();
            _currentPoints = new List<PointF>();
            _currentPath = new Path();
            _stackPaths = new Stack<Path>();
            _stackPoints = new Stack<List<PointF>>();
            _redoStackPoints = new Stack<List<PointF>>();

            // Focus is needed for this view to receive OnKeyPreIme while the soft keyboard is
            // open.
            Focusable = true;
            FocusableInTouchMode = true;

            _drawPaint = new Paint();

            _existingData = metadata;
            _saveImage = new GlyphiconDrawableBuilder(_context, VectorFontStyle.MaterialIcons, true).Button("save").Build();
            // A null state set leaves each glyph drawn in its normal, unpressed look; OnTouchEvent
            // swaps in a pressed state on Down and restores null on Up.
            _saveImage.SetState(null);
            _clearImage = new GlyphiconDrawableBuilder(_context, VectorFontStyle.MaterialIcons, true).Button("clear").Build();
            _clearImage.SetState(null);
            _redoImage = new GlyphiconDrawableBuilder(_context, VectorFontStyle.MaterialIcons, true).Button("redo").Build();
            _redoImage.SetState(null);
            _undoImage = new GlyphiconDrawableBuilder(_context, VectorFontStyle.MaterialIcons, true).Button("undo").Build();
            _undoImage.SetState(null);

            _numberImage = new GlyphiconDrawableBuilder(_context, VectorFontStyle.MaterialIcons, true).Button("filter_1").Build();
            _numberImage.SetState(null);
            _buttons.Add(AnnotationType.AutoNum, _numberImage);

            _circleImage = new GlyphiconDrawableBuilder(_context, VectorFontStyle.MaterialIcons, true).Button("radio_button_unchecked").Build();
            _circleImage.SetState(null);
            _buttons.Add(AnnotationType.Circle, _circleImage);

            _textImage = new GlyphiconDrawableBuilder(_context, VectorFontStyle.MaterialIcons, true).Button("text_format").Build();
            _textImage.SetState(null);
            _buttons.Add(AnnotationType.Text, _textImage);

            _lineImage = new GlyphiconDrawableBuilder(_context, VectorFontStyle.MaterialIcons, true).Button("gesture").Build();
            _lineImage.SetState(null);
            _buttons.Add(AnnotationType.Line, _lineImage);

            _numberPaint = new Paint();
            _numberPaint.Color = Color.Red;
            _numberPaint.TextSize = 30;

            _circlePaint = new Paint();
            _circlePaint.SetStyle(Paint.Style.Stroke);
            _circlePaint.Color = Color.Red;
            _circlePaint.StrokeWidth = 2;
            _circlePaint.AntiAlias = true;

            // The inline text box stays hidden until a canvas tap in text mode; it is single line
            // so that the Done action ends entry.
            _editText = new AnnotateEditText(_context);
            _editText.SetSingleLine();
            _editText.ImeOptions = ImeAction.Done;
            _editText.SetOnEditorActionListener(this);
            _editText.TextChanged += EditText_TextChanged;
            _editText.Visibility = ViewStates.Gone;
            AddView(_editText, new FrameLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));

            // A FrameLayout skips OnDraw by default; without this call nothing in OnDraw would be
            // painted.
            SetWillNotDraw(false);
        }

        /// <summary>
        /// Routes a back-key signal from the text box into the shared commit logic.
        /// </summary>
        private void EditText_OnBackKeyPressed(object sender, EventArgs e)
        {
            FinishTyping();
        }

        /// <summary>
        /// Commits non-empty typed text as a text annotation at the last canvas tap, then leaves
        /// typing mode; empty text adds nothing.
        /// </summary>
        private void FinishTyping()
        {
            if (!string.IsNullOrEmpty(_editText.Text))
            {
                _imageAnnotations.Add(new TextAnnotation { Value = _editText.Text, Point = new PointF(_currentPosition.X, _currentPosition.Y) });
                _editText.Text = string.Empty;
                Invalidate();
            }

            _startTyping = false;
        }

        private void EditText_TextChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int width = MeasureSpec.GetSize(widthMeasureSpec);
            int height = MeasureSpec.GetSize(heightMeasureSpec);

            // With a zero dimension, every bound stays null, so OnDraw skips the buttons and
            // IsOnCanvas reports false everywhere.
            if (width != 0 && height != 0)
            {
                int buttonWidth = width / 8;
                int buttonHeight = buttonWidth;
                int leftPosition = 0;

                // Tools are placed left to right only if SupportedAnnotations includes them, so
                // unsupported tools leave no gap and keep null bounds.
                if (SupportedAnnotations.HasFlag(AnnotationType.AutoNum))
                {
                    _numberBounds = new Rect(leftPosition, 0, buttonWidth, buttonHeight);
                    _numberImage.Bounds = _numberBounds;
                    leftPosition += buttonWidth;
                }

                if (SupportedAnnotations.HasFlag(AnnotationType.Circle))
                {
                    _circleBounds = new Rect(leftPosition, 0, leftPosition + buttonWidth, buttonHeight);
                    _circleImage.Bounds = _circleBounds;
                    leftPosition += buttonWidth;
                }

                if (SupportedAnnotations.HasFlag(AnnotationType.Text))
                {
                    _textBounds = new Rect(leftPosition, 0, leftPosition + buttonWidth, buttonHeight);
                    _textImage.Bounds = _textBounds;
                    leftPosition += buttonWidth;
                }

                if (SupportedAnnotations.HasFlag(AnnotationType.Line))
                {
                    _lineBounds = new Rect(leftPosition, 0, leftPosition + buttonWidth, buttonHeight);
                    _lineImage.Bounds = _lineBounds;
                    leftPosition += buttonWidth;
                }

                // The four action buttons are always placed, right to left, each one ending where
                // the one before it starts.
                var rightPosition = width - buttonWidth;

                _saveBounds = new Rect(rightPosition, 0, width, buttonHeight);
                _saveImage.Bounds = _saveBounds;
                rightPosition -= buttonWidth;

                _clearBounds = new Rect(rightPosition, 0, _saveBounds.Left, buttonHeight);
                _clearImage.Bounds = _clearBounds;
                rightPosition -= buttonWidth;

                _redoBounds = new Rect(rightPosition, 0, _clearBounds.Left, buttonHeight);
                _redoImage.Bounds = _redoBounds;
                rightPosition -= buttonWidth;

                _undoBounds = new Rect(rightPosition, 0, _redoBounds.Left, buttonHeight);
                _undoImage.Bounds = _undoBounds;
                rightPosition -= buttonWidth;
            }

            SetMeasuredDimension(width, height);
        }

        /// <summary>
        /// Redraws everything from state on each pass: white background, watermark, buttons, then a
        /// fresh transparent bitmap holding all annotations and strokes, which is drawn last over
        /// the rest.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            // A new ARGB bitmap starts fully transparent, so the watermark and buttons below show
            // through wherever nothing has been drawn.
            _drawBitmap = Bitmap.CreateBitmap(canvas.Width, canvas.Height, Bitmap.Config.Argb8888);
            _bitmapCanvas = new Canvas(_drawBitmap);

            canvas.DrawColor(Color.White);

            // The image area size has to be known before PopulateExistingData runs, because the
            // deserialiser scales saved data by it.
            _imageWidth = canvas.Width - _context.ConvertToPixels(_widthMergin);
            _imageHeight = canvas.Height - _context.ConvertToPixels(_topImagePos);

            // Loads saved annotations only once; drawing is the first point where the canvas size,
            // and so the image size, is known.
            PopulateExistingData();

            // The watermark is scaled once to the image size and then cached, so later draws reuse
            // that bitmap.
            if (WatermarkBitmap != null && _watermarkBitmapScaled == null)
            {
                _watermarkBitmapScaled = Bitmap.CreateScaledBitmap(WatermarkBitmap, _imageWidth, _imageHeight, true);
            }

            if (_watermarkBitmapScaled != null)
                canvas.DrawBitmap(_watermarkBitmapScaled, _context.ConvertToPixels(5), _context.ConvertToPixels(50), new Paint());

            // Each drawable is drawn at its own bounds, and the canvas translation is undone right
            // after so that the next button starts from the origin.
            if (_numberBounds != null)
            {
                canvas.Translate(_numberBounds.Left, _numberBounds.Top);
                _numberImage.Draw(canvas);
                canvas.Translate(-_numberBounds.Left, -_numberBounds.Top);
            }

            if (_circleBounds != null)
            {
                canvas.Translate(_circleBounds.Left, _circleBounds.Top);
                _circleImage.Draw(canvas);
                canvas.Translate(-_circleBounds.Left, -_circleBounds.Top);
            }

            if (_textBounds != null)
            {
                canvas.Translate(_textBounds.Left, _textBounds.Top);
                _textImage.Draw(canvas);
                canvas.Translate(-_textBounds.Left, -_textBounds.Top);
            }

            if (_lineBounds != null)
            {
                canvas.Translate(_lineBounds.Left, _lineBounds.Top);
                _lineImage.Draw(canvas);
                canvas.Translate(-_lineBounds.Left, -_lineBounds.Top);
            }

            if (_undoBounds != null)
            {
                canvas.Translate(_undoBounds.Left, _undoBounds.Top);
                _undoImage.Draw(canvas);
                canvas.Translate(-_undoBounds.Left, -_undoBounds.Top);
            }

            if (_redoBounds != null)
            {
                canvas.Translate(_redoBounds.Left, _redoBounds.Top);
                _redoImage.Draw(canvas);
                canvas.Translate(-_redoBounds.Left, -_redoBounds.Top);
            }

            if (_clearBounds != null)
            {
                canvas.Translate(_clearBounds.Left, _clearBounds.Top);
                _clearImage.Draw(canvas);
                canvas.Translate(-_clearBounds.Left, -_clearBounds.Top);
            }

            if (_saveBounds != null)
            {
                canvas.Translate(_saveBounds.Left, _saveBounds.Top);
                _saveImage.Draw(canvas);
                canvas.Translate(-_saveBounds.Left, -_saveBounds.Top);
            }

            // Stored points are relative to the image area, so each is shifted back by the two
            // offsets. Text gets one text size added because DrawText places the baseline at y and
            // the point marks the top. Lines are not drawn here; they come from the path stack
            // below.
            foreach (var imageAnnotation in _imageAnnotations)
            {
                if (imageAnnotation.Type == AnnotationType.Text)
                {
                    var textAnnotation = imageAnnotation as TextAnnotation;

                    _bitmapCanvas.DrawText(textAnnotation.Value, textAnnotation.Point.X + _context.ConvertToPixels(_widthMergin), textAnnotation.Point.Y + _context.ConvertToPixels(_topImagePos) + _editText.Paint.TextSize, _editText.Paint);
                }
                else if (imageAnnotation.Type == AnnotationType.AutoNum)
                {
                    var autoNumAnnotation = imageAnnotation as AutoNumAnnotation;

                    _bitmapCanvas.DrawText(autoNumAnnotation.Number.ToString(), autoNumAnnotation.Point.X + _context.ConvertToPixels(_widthMergin), autoNumAnnotation.Point.Y + _context.ConvertToPixels(_topImagePos), _numberPaint);
                }
                else if (imageAnnotation.Type == AnnotationType.Circle)
                {
                    // Circle markers use a fixed radius of 20 px around the tapped point.
                    _bitmapCanvas.DrawCircle(imageAnnotation.Point.X + _context.ConvertToPixels(_widthMergin), imageAnnotation.Point.Y + _context.ConvertToPixels(_topImagePos), 20, _circlePaint);
                }
            }

            // Live preview of text still being typed, drawn at the raw tap position until it is
            // committed as an annotation.
            if (_startTyping)
            {
                _bitmapCanvas.DrawText(_editText.Text, _currentActualPosition.X, _currentActualPosition.Y + _editText.Paint.TextSize, _editText.Paint);
            }

            // Finished strokes come first, then the stroke still in progress, so the current drag
            // shows before TouchEnd stores it.
            foreach (var path in _stackPaths)
            {
                _bitmapCanvas.DrawPath(path, _paint);
            }

            _bitmapCanvas.DrawPath(_currentPath, _paint);

            canvas.DrawBitmap(_drawBitmap, 0, 0, _drawPaint);
        }

        /// <summary>
        /// Reference grid for ActualPoints: stroke coordinates are stored in a 254 by 155 space and
        /// scaled to the view size.
        /// </summary>
        public const float ScaledWidth = 254;
        public const float ScaledHeight = 155;

        private bool _lockScreen;
        /// <summary>
        /// Parses grid-encoded strokes and pushes one smoothed path per stroke onto the path stack;
        /// returns false and does nothing before the view has a size. Example: Width 508 and Height
        /// 310 give ratios 2 and 2, so grid point 128,114 becomes 256,228.
        /// </summary>
        public bool RenderPoints(string points)
        {
            if (Height <= 0 || Width <= 0)
            {
                return false;
            }

            // Width is an int divided by a float constant, so the ratio is a fractional float
            // rather than a truncated integer.
            var ratioWidth = Width / ScaledWidth;
            var ratioHeight = Height / ScaledHeight;

            _currentPoints.Clear();
            _currentPath = new Path();

            // i.e "128,114;134,114;;127,121;128,124;136,133;139,142;;"
            foreach (var paths in SplitToPaths(points))
            {
                for (var p = 0; p < paths.Length; p++)
                {
                    var point = paths[p];

                    var modifiedPoint = new PointF(point.X * ratioWidth, point.Y * ratioHeight);
                    _currentPoints.Add(modifiedPoint);

                    // First point
                    if (p == 0)
                    {
                        // The first point only moves the pen; a stroke of a single point therefore
                        // yields an empty visible path and no sentinel.
                        _currentPath.MoveTo(modifiedPoint.X, modifiedPoint.Y);
                    }
                    // Last point
                    else if (p == paths.Length - 1)
                    {
                        // The last point closes the stroke with a straight line and appends the
                        // (-1,-1) sentinel that the converters read as a stroke end.
                        _currentPath.LineTo(modifiedPoint.X, modifiedPoint.Y);
                        _currentPoints.Add(new PointF(-1, -1));
                    }
                    else
                    {
                        // Middle points use the previous point as the control and the midpoint as
                        // the end, the same smoothing TouchMove uses while drawing.
                        var prevPoint = paths[p - 1];
                        var prevPointX = prevPoint.X * ratioWidth;
                        var prevPointY = prevPoint.Y * ratioHeight;
                        _currentPath.QuadTo(prevPointX, prevPointY, (modifiedPoint.X + prevPointX) / 2, (modifiedPoint.Y + prevPointY) / 2);
                    }                        
                }

                _stackPoints.Push(_currentPoints);
                _currentPoints.Clear();
                _stackPaths.Push(_currentPath);
                _currentPath = new Path();
            }

            // An empty input also clears _lockScreen, which otherwise blocks TouchStart and
            // TouchMove.
            if (string.IsNullOrEmpty(points))
            {
                _lockScreen = false;
            }

            return true;
        }

        float _lastX;
        float _lastY;

        /// <summary>
        /// Consumes every touch. Down marks a pressed button or starts a stroke, Move extends the
        /// stroke, and Up performs the button action or adds an annotation at the tapped point.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            var x = e.GetX();
            var y = e.GetY();

            switch (e.Action)
            {
                case MotionEventActions.Down:

                    // Stops a parent container, such as a scroller, from taking over the gesture
                    // while drawing.
                    Parent.RequestDisallowInterceptTouchEvent(true);

                    // Any new touch hides the soft keyboard; a later canvas tap in text mode opens
                    // it again.
                    InputMethodManager inputMethodManager = (InputMethodManager)Application.Context.GetSystemService(Context.InputMethodService);
                    if (this.WindowToken != null)


                        inputMethodManager.HideSoftInputFromWindow(this.WindowToken, 0);

                    if (IsButtonBoundsTapped(e, _redoBounds))
                    {
                        _redoImage.SetState(new int[] { global::Android.Resource.Attribute.StateEnabled, global::Android.Resource.Attribute.StatePressed });
                    }
                    else if (IsButtonBoundsTapped(e, _undoBounds))
                    {
                        _undoImage.SetState(new int[] { global::Android.Resource.Attribute.StateEnabled, global::Android.Resource.Attribute.StatePressed });
                    }
                    else if (IsButtonBoundsTapped(e, _clearBounds))
                    {
                        _clearImage.SetState(new int[] { global::Android.Resource.Attribute.StateEnabled, global::Android.Resource.Attribute.StatePressed });
                    }
                    else if (IsButtonBoundsTapped(e, _saveBounds))
                    {
                        _saveImage.SetState(new int[] { global::Android.Resource.Attribute.StateEnabled, global::Android.Resource.Attribute.StatePressed });
                    }
                    else if (IsButtonBoundsTapped(e, _textBounds))
                    {
                        _textImage.SetState(new int[] { global::Android.Resource.Attribute.StateEnabled, global::Android.Resource.Attribute.StatePressed });
                    }
                    else if (IsButtonBoundsTapped(e, _numberBounds))
                    {
                        _numberImage.SetState(new int[] { global::Android.Resource.Attribute.StateEnabled, global::Android.Resource.Attribute.StatePressed });
                    }
                    else if (IsButtonBoundsTapped(e, _circleBounds))
                    {
                        _circleImage.SetState(new int[] { global::Android.Resource.Attribute.StateEnabled, global::Android.Resource.Attribute.StatePressed });
                    }
                    else if (IsButtonBoundsTapped(e, _lineBounds))
                    {
                        _lineImage.SetState(new int[] { global::Android.Resource.Attribute.StateEnabled, global::Android.Resource.Attribute.StatePressed });
                    }

                    // A stroke begins only in line mode and only outside the tool strip.
                    if (_currentAnnotationType == AnnotationType.Line && IsOnCanvas((int)e.GetX(), (int)e.GetY()))
                    {
                        TouchStart(x, y);
                        Invalidate();
                    }
                    break;

                case MotionEventActions.Up:

                    // Computed once so that the text commit, the canvas branch and the line branch
                    // all use the same answer.
                    var isOnCanvas = IsOnCanvas((int)e.GetX(), (int)e.GetY());

                    // Dismissing text pad when taps on other button other than 'T' text button.
                    if (!isOnCanvas && _startTyping)
                    {
                        FinishTyping();
                    }

                    // Buttons are checked first; a tap on a button never reaches the canvas
                    // branch, because IsOnCanvas is false there.
                    if (IsButtonBoundsTapped(e, _redoBounds))
                    {
                        Redo();
                        _redoImage.SetState(null);
                    }
                    else if (IsButtonBoundsTapped(e, _undoBounds))
                    {
                        Undo();
                        _undoImage.SetState(null);
                    }
                    else if (IsButtonBoundsTapped(e, _clearBounds))
                    {
                        Clear();
                        _clearImage.SetState(null);
                    }
                    else if (IsButtonBoundsTapped(e, _saveBounds))
                    {
                        Complete(this, new AnnotatedEventArgs
                        {
                            ImageAnnotations = _imageAnnotations,
                            ImageHeight = _imageHeight,
                            ImageWidth = _imageWidth
                        });
                        _saveImage.SetState(null);
                    }
                    else if (IsButtonBoundsTapped(e, _textBounds))
                    {
                        SetCurrentAnnotationType(AnnotationType.Text);
                        _textImage.SetState(null);
                    }
                    else if (IsButtonBoundsTapped(e, _numberBounds))
                    {
                        SetCurrentAnnotationType(AnnotationType.AutoNum);
                        _numberImage.SetState(null);
                    }
                    else if (IsButtonBoundsTapped(e, _circleBounds))
                    {
                        SetCurrentAnnotationType(AnnotationType.Circle);
                        _circleImage.SetState(null);
                    }
                    else if (IsButtonBoundsTapped(e, _lineBounds))
                    {
                        SetCurrentAnnotationType(AnnotationType.Line);
                        _lineImage.SetState(null);
                    }
                    // Canvas is tapped
                    else if (isOnCanvas)
                    {
                        // _currentPosition is moved into _previousPosition before it is replaced,
                        // so the text branch can still commit at the place where typing began.
                        _previousPosition = _currentPosition;
                        // The offsets are subtracted so that stored points are relative to the
                        // image area; OnDraw adds them back.
                        _currentPosition = new PointF((int)e.GetX() - _context.ConvertToPixels(_widthMergin), (int)e.GetY() - _context.ConvertToPixels(_topImagePos));
                        _currentActualPosition = new PointF((int)e.GetX(), (int)e.GetY());

                        if (_currentAnnotationType == AnnotationType.AutoNum)
                        {
                            // Incremented before the marker is added, so the first marker reads 1
                            // and each later one counts on from the last.
                            _currentNumber++;
                        }
                        else if (_currentAnnotationType == AnnotationType.Text)
                        {
                            // Starts typing

                            // _previousPosition is stored from previous active position. No need to accomodate old EditText text
                            if (!_startTyping)
                            {
                                // First tap in text mode: opens the keyboard and places the
                                // visible box at the tap, raised by one text size so the typed
                                // line sits where the finger was.
                                _startTyping = true;
                                Parent.RequestDisallowInterceptTouchEvent(true);

                                InputMethodManager ext_InputMethodManager = (InputMethodManager)Application.Context.GetSystemService(Context.InputMethodService);
                                if (this.WindowToken != null)
                                    ext_InputMethodManager.ToggleSoftInput(ShowFlags.Forced, 0);

                                _editText.SetX(e.GetX());
                                _editText.SetY(e.GetY() - _editText.Paint.TextSize);
                                _editText.Visibility = ViewStates.Visible;
                                _editText.RequestFocus();

                                SetDrawingModeEnabled(false);
                            }
                            else
                            {
                                Parent.RequestDisallowInterceptTouchEvent(true);
                                InputMethodManager ext_InputMethodManager = (InputMethodManager)Application.Context.GetSystemService(Context.InputMethodService);

                                if (this.WindowToken != null)
                                    ext_InputMethodManager.ToggleSoftInput(ShowFlags.Forced, 0);

                                // Second tap while typing: commits the current text at the earlier
                                // tap, then moves the box to the new tap and clears it for fresh
                                // input.
                                _imageAnnotations.Add(new TextAnnotation { Value = _editText.Text, Point = new PointF(_previousPosition.X, _previousPosition.Y) });

                                _editText.Text = string.Empty;
                                _editText.SetX(e.GetX());
                                _editText.SetY(e.GetY() - _editText.Paint.TextSize);

                                _editText.RequestFocus();
                            }
                        }

                        // Only markers and circles are added here; text is added on commit and
                        // lines in TouchEnd.
                        switch (_currentAnnotationType)
                        {
                            case AnnotationType.AutoNum:

                                _imageAnnotations.Add(new AutoNumAnnotation { Number = _currentNumber, Point = _currentPosition });

                                break;
                            case AnnotationType.Circle:

                                _imageAnnotations.Add(new ImageAnnotation { Point = _currentPosition, Type = AnnotationType.Circle });

                                break;
                        }

                        Invalidate();
                    }

                    // Tapping the line button runs this check in the same Up, which sets _start;
                    // only later Ups on the canvas end a stroke, fire PointsUpdated and store the
                    // stroke.
                    if (_currentAnnotationType == AnnotationType.Line)
                    {
                        // Sets point when action is up and on canvas. 
                        if (_start && isOnCanvas)
                        {
                            TouchEnd(x, y);
                            Invalidate();

                            OnPointsUpdated(this, System.EventArgs.Empty);
                        }
                        else
                            _start = true;
                    }
                    break;

                case MotionEventActions.Move:
                    if (_currentAnnotationType == AnnotationType.Line && IsOnCanvas((int)e.GetX(), (int)e.GetY()))
                    {
                        // Every move passes the point along, but a redraw happens only when the
                        // counter is a multiple of five before it is incremented: moves 0, 5, 10
                        // and so on.
                        TouchMove(x, y);

                        // increase the number at the bottom to reduce number of Invocations
                        if (_movecount % 5 == 0)
                            Invalidate();

                        _movecount++;
                    }
                    break;
                default:
                    break;
            }

            return true;
        }

        public event EventHandler PointsUpdated;

        /// <summary>
        /// Null bounds never match, so an unsupported or not-yet-measured button cannot be hit.
        /// </summary>
        private bool IsButtonBoundsTapped(MotionEvent e, Rect bounds)
        {
            return bounds != null && bounds.Contains((int)e.GetX(), (int)e.GetY());
        }

        /// <summary>
        /// Parses "x,y;" pairs lazily and yields one array per stroke, with strokes separated by a
        /// literal -1,-1 point; empty or malformed segments are dropped. Example:
        /// "1,2;3,4;-1,-1;5,6;-1,-1;" yields [(1,2),(3,4)] then [(5,6)], and points after the last
        /// sentinel are never yielded.
        /// </summary>
        public static IEnumerable<Point[]> SplitToPaths(string pathOfPoints)
        {
            // i.e "128,114;134,114;;127,121;128,124;136,133;139,142;;"
            var points = pathOfPoints.Split(';').Select(s =>
            {
                // Android's Point is a reference type, so null marks a segment that failed to
                // parse and the Where clause removes it.
                Point pt = null;
                int x = 0, y = 0;
                var parts = s.Split(',');
                if (parts.Length == 2 && int.TryParse(parts[0], out x) && int.TryParse(parts[1], out y))
                {
                    pt = new Point(x, y);
                }
                return pt;
            }).Where(p => p != null).ToArray();

            //{128,114},{134,114}, {-1,-1}, {127,121},{128,124},{136,133},{139,142},{-1,-1}
            int lastPosition = 0;

            for (var i = 0; i < points.Length; i++)
            {
                var point = points[i];

                // The i > lastPosition test skips a sentinel that directly follows another one, or
                // that comes first, so no empty stroke is yielded.
                if (point.X == -1 && point.Y == -1 && i > lastPosition)
                {
                    var dumPoints = new Point[i - lastPosition];
                    Array.Copy(points, lastPosition, dumPoints, 0, i - lastPosition);

                    lastPosition = i + 1;

                    // Make each points for each path.
                    // (128,114},{134,114)
                    // Ignore -> {},{}, Because its last by split method generated
                    // (127,121},{128,124},{136,133},{139,142)
                    // Ignore -> {} Because its last by split method generated
                    yield return dumPoints;
                }
            }
        }

        /*
         * Last point does not have line on javascript version so adding ( -1 , -1) as last point.
         * "128,114;134,114;;127,121;128,124;136,133;139,142;"
         */
        public string GetConvertedPoints(List<PointF> points = null)
        {
            // Converts view-space points to the 254 by 155 byte grid, writing each point as "x,y;"
            // and each sentinel as "-1,-1;".
            points = points ?? _points;
            var ratioWidth = Width / ScaledWidth;
            var ratioHeight = Height / ScaledHeight;

            var sb = new StringBuilder();

            // Tracker for adding (-1, -1) javascript path generation
            int leftoverPath = 0;
            // Kept outside the loop so that a stroke of one point can repeat its last coordinates
            // before the sentinel.
            byte x = 0;
            byte y = 0;
            foreach (var point in points)
            {
                if (point.X != -1 && point.Y != -1)
                {
                    // Clamping to 0–254 and 0–155 keeps each value inside byte range before the
                    // cast. Example: x 256 with ratio 2 gives 128, and x -6 clamps to 0.
                    x = (byte)Math.Max(0f, Math.Min(ScaledWidth, point.X / ratioWidth));
                    y = (byte)Math.Max(0f, Math.Min(ScaledHeight, point.Y / ratioHeight));
                    sb.Append(string.Format("{0},{1};", x, y));
                    leftoverPath++;
                }
                else
                {
                    // A one-point stroke is written twice so that it still forms a segment.
                    // Example: (256,228),(-1,-1) at ratio 2 becomes "128,114;128,114;-1,-1;".
                    if (leftoverPath == 1) // (128,114},{134,114) -> (128,114},{128,114},{-1,-1), ({128,123},{-1,-1}) -> ({128,123}, {128,123}, {-1, -1})
                    {
                        sb.Append(string.Format("{0},{1};", x, y));
                    }

                    sb.Append(string.Format("-1,-1;"));
                    leftoverPath = 0;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts points to percentages of the image area with two decimals; unlike the grid
        /// format, sentinels are not written, so stroke breaks are not recorded.
        /// </summary>
        public string GetConvertedPercentagePoints(List<PointF> points = null)
        {
            points = points ?? _points;

            var sb = new StringBuilder();
            var leftoverPath = 0;
            float x = 0;
            float y = 0;
            foreach (var point in points)
            {
                if (point.X != -1 && point.Y != -1)
                {
                    // The offsets are subtracted first, so the image area's top-left corner is
                    // 0,0. Example: 100 px into an image 400 px wide gives 25.00.
                    x = (point.X - _context.ConvertToPixels(_widthMergin)) / _imageWidth * 100;
                    y = (point.Y - _context.ConvertToPixels(_topImagePos)) / _imageHeight * 100;

                    sb.Append(string.Format("{0:0.00},{1:0.00};", x, y));
                    leftoverPath++;
                }
                else
                {
                    // A one-point stroke repeats its point here too, but this format string
                    // applies no two-decimal formatting.
                    if (leftoverPath == 1)
                    {
                        sb.Append(string.Format("{0},{1};", x, y));
                    }

                    leftoverPath = 0; //-1 -1 should not come while drawing the path.
                }
            }

            return sb.ToString();
        }

        private void OnPointsUpdated(object sender, System.EventArgs eventArgs)
        {
            PointsUpdated?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Starts a new stroke at the touch point, discarding whatever the current path held.
        /// </summary>
        private void TouchStart(float x, float y)
        {
            if (!_lockScreen)
            {
                _currentPath.Reset();
                _currentPath.MoveTo(x, y);
                _lastX = x;
                _lastY = y;
                _currentPoints.Add(new PointF(x, y));
            }
        }

        /// <summary>
        /// Ends the stroke at the last accepted point (the x and y passed in are not used). It
        /// records a line annotation with both encodings, anchored at the first point, then pushes
        /// the path and points for undo and redraw.
        /// </summary>
        private void TouchEnd(float x, float y)
        {
            _currentPath.LineTo(_lastX, _lastY);
            _currentPoints.Add(new PointF(-1, -1));

            _imageAnnotations.Add(new LineAnnotation
            {
                Point = _currentPoints.FirstOrDefault(),
                Points = GetConvertedPercentagePoints(_currentPoints),
                ActualPoints = GetConvertedPoints(_currentPoints),
            });

            _stackPoints.Push(_currentPoints);
            _currentPoints.Clear();
            _stackPaths.Push(_currentPath);
            _currentPath = new Path();
        }

        /// <summary>
        /// Extends the stroke only after a move of at least 4 px on either axis, which filters
        /// jitter; smaller moves are dropped and the anchor stays put.
        /// </summary>
        private void TouchMove(float x, float y)
        {
            if (!_lockScreen)
            {
                var dx = Math.Abs(x - _lastX);
                var dy = Math.Abs(y - _lastY);

                // Quadratic curve from the last point toward the midpoint of last and new, which
                // gives a smooth line through the samples.
                if (dx >= 4 || dy >= 4)
                {
                    _currentPath.QuadTo(_lastX, _lastY, (x + _lastX) / 2, (y + _lastY) / 2);
                    _lastX = x;
                    _lastY = y;
                    _currentPoints.Add(new PointF(x, y));
                }
            }
        }

        /// <summary>
        /// Removes the newest annotation onto the redo stack; for a line, its path and points move
        /// too, so the stroke disappears from the path replay in OnDraw.
        /// </summary>
        private void Undo()
        {
            if (_imageAnnotations.Any())
            {
                var annotation = _imageAnnotations.LastOrDefault();

                if (annotation is LineAnnotation && _stackPaths.Any() && _stackPoints.Any())
                {
                    var path = _stackPaths.Pop();
                    _redoPaths.Push(path);

                    var points = _stackPoints.Pop();
                    _redoStackPoints.Push(points);
                }

                _redoStack.Push(annotation);
                _imageAnnotations.RemoveAt(_imageAnnotations.Count - 1);

                Invalidate();
            }
        }

        /// <summary>
        /// Reverses the last Undo, restoring the path and points of a line as well; a new
        /// annotation does not clear the redo stack.
        /// </summary>
        private void Redo()
        {
            if (_redoStack.Any())
            {
                var annotation = _redoStack.Pop();
                _imageAnnotations.Add(annotation);

                if (annotation is LineAnnotation && _redoPaths.Any() && _redoStackPoints.Any())
                {
                    var path = _redoPaths.Pop();
                    _stackPaths.Push(path);

                    var points = _redoStackPoints.Pop();
                    _stackPoints.Push(points);
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Empties every annotation, path and point stack, including redo, so a clear cannot be
        /// undone.
        /// </summary>
        private void Clear()
        {
            _imageAnnotations.Clear();
            _redoStack.Clear();

            _redoPaths.Clear();
            _stackPaths.Clear();
            _stackPoints.Clear();
            _redoStackPoints.Clear();

            Invalidate();
        }

        /// <summary>
        /// True only outside every button. Tool bounds may be null when a tool is unsupported, but
        /// all four action bounds must be set, so nothing counts as canvas before the first measure
        /// with a non-zero size.
        /// </summary>
        private bool IsOnCanvas(int x, int y)
        {
            return (_textBounds == null || !_textBounds.Contains(x, y)) &&
                (_numberBounds == null || !_numberBounds.Contains(x, y)) &&
                (_circleBounds == null || !_circleBounds.Contains(x, y)) &&
                (_lineBounds == null || !_lineBounds.Contains(x, y)) &&
                _undoBounds != null && !_undoBounds.Contains(x, y) &&
                _redoBounds != null && !_redoBounds.Contains(x, y) &&
                _clearBounds != null && !_clearBounds.Contains(x, y) &&
                _saveBounds != null && !_saveBounds.Contains(x, y);
        }

        /// <summary>
        /// Deserialises saved annotations against the current image size and adds them; for lines
        /// it also rebuilds their paths from the grid points so that they are drawn. The flag
        /// limits this to one run for the view's lifetime.
        /// </summary>
        private void PopulateExistingData()
        {
            if (_existingData != null && !_drewExistingData)
            {
                var annotationBuilder = new ImageAnnotationFactory();
                foreach (var token in _existingData)
                {
                    var instance = annotationBuilder.Deserialize(token, _imageWidth, _imageHeight);
                    if (instance != null)
                    {
                        _imageAnnotations.Add(instance);
                        if (instance is LineAnnotation)
                        {
                            var item = (instance as LineAnnotation);
                            RenderPoints(item.ActualPoints);
                        }
                    }
                }

                _drewExistingData = true;
            }
        }

        private void SetCurrentAnnotationType(AnnotationType type)
        {
            _currentAnnotationType = type;
        }

        /// <summary>
        /// The keyboard's Done key commits non-empty text at the last tap, leaves typing mode and
        /// hides the box; other actions return false so the default handling applies.
        /// </summary>
        public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e)
        {
            // On Done clicked( return pressed) on keyboard
            if (actionId == ImeAction.Done)
            {
                if (!string.IsNullOrEmpty(_editText.Text))
                    _imageAnnotations.Add(new TextAnnotation
                    {
                        Value = _editText.Text,
                        Point = new PointF(_currentPosition.X, _currentPosition.Y)
                    });
                _startTyping = false;

                SetDrawingModeEnabled(true);
                Invalidate();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Catches the back key before the keyboard consumes it while typing, with the same commit
        /// and hide steps as Done; otherwise defers to the base handling.
        /// </summary>
        public override bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
        {
            // On back button pressed on keyboard
            if (keyCode == Keycode.Back && _startTyping)
            {
                if (!string.IsNullOrEmpty(_editText.Text))
                    _imageAnnotations.Add(new TextAnnotation
                    {
                        Value = _editText.Text,
                        Point = new PointF(_currentPosition.X, _currentPosition.Y)
                    });
                _startTyping = false;

                SetDrawingModeEnabled(true);
                Invalidate();

                return true;
            }
            else
                return base.OnKeyPreIme(keyCode, e);
        }

        /// <summary>
        /// The flag is inverted relative to the text box: enabling drawing hides and clears the
        /// box, and disabling drawing shows it; nothing changes when the box is already in the
        /// target state.
        /// </summary>
        public void SetDrawingModeEnabled(bool drawingModeEnabled)
        {
            if (drawingModeEnabled && _editText.Visibility == ViewStates.Visible)
            {
                _editText.Visibility = ViewStates.Gone;
                _editText.Text = string.Empty;
            }
            else if (!drawingModeEnabled && _editText.Visibility == ViewStates.Gone)
                _editText.Visibility = ViewStates.Visible;
        }
    }
}
