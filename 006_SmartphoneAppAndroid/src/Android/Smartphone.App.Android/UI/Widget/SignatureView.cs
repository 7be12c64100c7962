/*
 * Captures a hand-drawn signature as a smoothed Path plus a parallel list of raw points, in which
 * (-1,-1) entries end each stroke. GetConvertedPoints scales those points into a 254 by 155 grid
 * and serializes them as "x,y;" pairs, while SetCurrentPoints and RenderExistingPoints read that
 * format back and rescale it to the view's current size. A loaded signature locks drawing until
 * Clear is called. OnDraw paints, in order, the white background, a rounded guide border, an
 * optional faint watermark and the path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Smartphone.App.Android.Framework.Util;

namespace Smartphone.App.Android.UI.Widget
{
    public class SignatureView : View
    {
        /// <summary>
        /// Size of the coordinate grid used by the serialized point format; both values fit in a
        /// byte, matching the casts in GetConvertedPoints.
        /// </summary>
        public const float ScaledWidth = 254.0f;
        public const float ScaledHeight = 155.0f;

        protected readonly Paint _paint;
        protected readonly Paint _borderPaint;
        /// <summary>
        /// Touch points in view pixels, in drawing order; a (-1,-1) entry closes each stroke.
        /// </summary>
        protected readonly List<PointF> _points = new List<PointF>();

        /// <summary>
        /// Point string waiting to be rendered once the view has a size; cleared after the first
        /// successful render.
        /// </summary>
        protected string _existingPathDetails;
        /// <summary>
        /// Second copy of the loaded string, rendered once more if the view grows after the first
        /// render.
        /// </summary>
        protected string _existingPathDetailsCopy;
        /// <summary>
        /// Set while a loaded signature is shown; the touch helpers ignore input until Clear resets
        /// it.
        /// </summary>
        protected bool _lockScreen;
        protected Path _path;
        /// <summary>
        /// Last recorded touch position, used as the curve control point in TouchMove and as the
        /// line end in TouchEnd.
        /// </summary>
        protected float _lastX;
        protected float _lastY;
        /// <summary>
        /// View size at the moment the loaded signature was first rendered.
        /// </summary>
        protected int _width;
        protected int _height;


        public Bitmap WatermarkBitmap { get; set; }
        public Bitmap WatermarkBitmapScaled { get; set; }

        public event EventHandler PointsUpdated;

        public SignatureView(Context c)
            : base(c)
        {
            FocusableInTouchMode = true;
            SetBackgroundColor(Color.White);
            _path = new Path();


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

            _borderPaint = new Paint
            {
                AntiAlias = true,
                StrokeWidth = 4f,
                Color = Color.LightGray
            };
            _borderPaint.SetStyle(Paint.Style.Stroke);
        }

        /// <summary>
        /// Height is always half the available width, so 600 wide gives 300 high, whatever the
        /// height spec asks for.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var width = MeasureSpec.GetSize(widthMeasureSpec);
            SetMeasuredDimension(width, width / 2);
        }

        protected override void OnDraw(Canvas canvas)
        {
            // Rendering waits for a laid-out view; RenderExistingPoints returns false while either
            // dimension is zero, and the string is kept for the next draw.
            if (!string.IsNullOrEmpty(_existingPathDetails))
            {
                if (RenderExistingPoints(_existingPathDetails))
                {
                    _existingPathDetails = null;
                    _width = Width;
                    _height = Height;
                }
            }
            if (!string.IsNullOrEmpty(_existingPathDetailsCopy) && _width > 0 && _height > 0 )
            {
                // If the view has become wider or taller since the first render, the stored copy
                // is rendered once more against the new size.
                if (_width < Width || Height > _height)
                {
                    RenderExistingPoints(_existingPathDetailsCopy);
                    _existingPathDetailsCopy = null;
                }
            }


            canvas.DrawColor(Color.White);

            //draws our small guide border around the drawing area
            if (_borderPaint != null)
            {
                var halfStrokeWidth = _borderPaint.StrokeWidth / 2f;
                var rect = new RectF(halfStrokeWidth, halfStrokeWidth, canvas.Width - halfStrokeWidth, canvas.Height - halfStrokeWidth);
                canvas.DrawRoundRect(rect, 15, 15, _borderPaint);
            }

            // The watermark is fitted into the canvas less a 5-pixel inset on each side and
            // recreated whenever the canvas size changes.
            var scaledWith = canvas.Width - 10;
            var scaledHeight = canvas.Height - 10;
            if ((WatermarkBitmap != null && WatermarkBitmapScaled == null) ||
                (WatermarkBitmapScaled != null && (WatermarkBitmapScaled.Width != scaledWith || WatermarkBitmapScaled.Height != scaledHeight)))
            {
                WatermarkBitmapScaled = Bitmap.CreateScaledBitmap(WatermarkBitmap, scaledWith, scaledHeight, true);
            }

            if (WatermarkBitmapScaled != null)
            {
                // Alpha 50 of 255 draws the watermark faintly behind the strokes.
                var paint = new Paint
                {
                    Alpha = 50,
                };
                canvas.DrawBitmap(WatermarkBitmapScaled, 5, 5, paint);
            }

            canvas.DrawPath(_path, _paint);
        }

        /// <summary>
        /// The watermark bitmaps are disposed along with the view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            WatermarkBitmap?.Dispose();
            WatermarkBitmapScaled?.Dispose();
        }

        /// <summary>
        /// Also unlocks drawing, so a loaded signature can be replaced by a new one.
        /// </summary>
        public void Clear()
        {
            _path.Reset();
            _points.Clear();
            Invalidate();
            _lockScreen = false;
        }

        /// <summary>
        /// Only stores the string; the points are rendered on the next OnDraw.
        /// </summary>
        public void SetCurrentPoints(string points)
        {
            _existingPathDetails = points;
            _existingPathDetailsCopy = points;
        }

        /// <summary>
        /// Divides each point by the view-to-grid ratio and clamps it to the grid: on a 508x310
        /// view both factors are 2, so (100, 50) becomes "50,25;". A stroke that recorded a single
        /// point is written as "50,25;50,25;-1,-1;", so every written stroke has at least two
        /// points. Fractions are cut off by the byte cast.
        /// </summary>
        public string GetConvertedPoints()
        {
            var xFactor = Width / ScaledWidth;
            var yFactor = Height / ScaledHeight;

            var result = new StringBuilder();
            var pointCount = 0;
            byte x = 0, y = 0;
            foreach (var point in _points)
            {
                if (point.X != -1 && point.Y != -1)
                {
                    x = (byte)Math.Max(0f, Math.Min(ScaledWidth, point.X / xFactor));
                    y = (byte)Math.Max(0f, Math.Min(ScaledHeight, point.Y / yFactor));
                    result.Append($"{x},{y};");
                    pointCount++;
                }
                else
                {
                    if(pointCount == 1)
                    {
                        // A stroke of a single point is written twice.
                        result.Append($"{x},{y};");
                    }
                    result.Append($"-1,-1;");
                    pointCount = 0;
                }
            }

            return result.ToString();
        }

        protected void TouchStart(float x, float y)
        {
            if (!_lockScreen)
            {
                _path.MoveTo(x, y);
                _lastX = x;
                _lastY = y;
                _points.Add(new PointF(x, y));
            }
        }

        protected void TouchEnd(float x, float y)
        {
            if (!_lockScreen)
            {
                // Ends the stroke at the last recorded point rather than at the lift position,
                // then appends the stroke separator.
                _path.LineTo(_lastX, _lastY);
                _points.Add(new PointF(-1, -1));
            }
        }

        protected void TouchMove(float x, float y)
        {
            if (!_lockScreen)
            {
                var dx = Java.Lang.Math.Abs(x - _lastX);
                var dy = Java.Lang.Math.Abs(y - _lastY);

                // Moves under 4 pixels on both axes are ignored, which thins out the points; an
                // accepted move draws a quadratic curve with the previous point as control, ending
                // at the midpoint.
                if (dx >= 4f || dy >= 4f)
                {
                    _path.QuadTo(_lastX, _lastY, (x + _lastX) / 2, (y + _lastY) / 2);
                    _lastX = x;
                    _lastY = y;
                    _points.Add(new PointF(x, y));
                }
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            var x = e.GetX();
            var y = e.GetY();

            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // Disables our main UIs scroll while a touch is captured on this control
                    Parent.RequestDisallowInterceptTouchEvent(true);

                    // Hides any soft input the device has
                    var im = (InputMethodManager)global::Android.App.Application.Context.GetSystemService(Context.InputMethodService);
                    if (WindowToken != null)
                        im.HideSoftInputFromWindow(WindowToken, 0);

                    TouchStart(x, y);
                    Invalidate();
                    break;

                case MotionEventActions.Up:
                    TouchEnd(x, y);
                    Invalidate();
                    // Listeners are told only when a stroke ends, not on every move.
                    PointsUpdated?.Invoke(this, System.EventArgs.Empty);
                    break;
                case MotionEventActions.Move:
                    TouchMove(x, y);
                    Invalidate();
                    break;
            }

            // Always claims the event so the view keeps receiving the whole gesture.
            return true;
        }

        /// <summary>
        /// Rebuilds the points and path scaled from the grid to the current size in the same shape
        /// the touch helpers produce: the first point of a stroke is a MoveTo, middle points are
        /// quadratic curves, and the final point is a LineTo followed by a separator. Returns false
        /// and changes nothing while the view has no size. Drawing stays locked unless the string
        /// was empty.
        /// </summary>
        public bool RenderExistingPoints(string points)
        {
            if (Height <= 0 || Width <= 0)
            {
                return false;
            }

            _lockScreen = true;

            var xFactor = Width / ScaledWidth;
            var yFactor = Height / ScaledHeight;

            _points.Clear();
            _path = new Path();

            foreach (var subPath in SplitToPaths(points))
            {
                for (var i = 0; i < subPath.Length; i++)
                {
                    var point = subPath[i];
                    var scaledPoint = new PointF(point.X * xFactor, point.Y * yFactor);
                    _points.Add(scaledPoint);
                    if (i == 0)
                    {
                        _path.MoveTo(scaledPoint.X, scaledPoint.Y);
                    }
                    else if (i == subPath.Length - 1)
                    {
                        _path.LineTo(scaledPoint.X, scaledPoint.Y);
                        _points.Add(new PointF(-1, -1));
                    }
                    else
                    {
                        var lastPoint = subPath[i - 1];
                        var lastX = lastPoint.X * xFactor;
                        var lastY = lastPoint.Y * yFactor;
                        _path.QuadTo(lastX, lastY, (scaledPoint.X + lastX) / 2, (scaledPoint.Y + lastY) / 2);
                    }
                }
            }

            if (string.IsNullOrEmpty(points))
            {
                _lockScreen = false;
            }
            return true;
        }

        protected void OnPointsUpdated(object sender, EventArgs eventArgs)
        {
            PointsUpdated?.Invoke(this, eventArgs);
        }


        /// <summary>
        /// Parses "x,y;" pairs, dropping any entry that is not two integers (such as the empty
        /// piece after a trailing ';'), then yields the points before each (-1,-1) as one stroke.
        /// "1,2;3,4;-1,-1;5,6;" yields one stroke of two points; the trailing 5,6 has no separator
        /// and is not yielded, and back-to-back separators yield nothing.
        /// </summary>
        public static IEnumerable<Point[]> SplitToPaths(string pathOfPoints)
        {
            var points = pathOfPoints.Split(';')
                .Select(s =>
                {
                    int x, y = 0;
                    var splitted = s.Split(',').ToArray();
                    if (splitted.Length == 2 && int.TryParse(splitted[0], out x) && int.TryParse(splitted[1], out y))
                    {
                        return new Point(x, y);
                    }

                    return null;
                }).Where(p => p != null).ToArray();

            var lastPosition = 0;
            for (var i = 0; i < points.Length; i++)
            {
                var point = points[i];
                if (point.X == -1 && point.Y == -1 && i > lastPosition)
                {
                    var subArr = new Point[i - lastPosition];
                    Array.Copy(points, lastPosition, subArr, 0, i - lastPosition);
                    lastPosition = i + 1;
                    yield return subArr;
                }
            }
        }
    }
}
