// Stand-in for Android.Graphics.Drawables (Mono.Android): drawables that draw through Canvas (SkiaSharp); members the app and the bindings call only.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables.Shapes;
using Android.Runtime;
using Android.Util;

namespace Android.Graphics.Drawables
{
    /// <summary>Something that can be drawn in its bounds, by state.</summary>
    public abstract partial class Drawable : Java.Lang.Object
    {
        private int[] _state = new int[0];

        protected Drawable()
        {
        }

        protected Drawable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Rect Bounds { get; set; } = new Rect();

        public virtual int IntrinsicWidth => -1;

        public virtual int IntrinsicHeight => -1;

        public abstract int Opacity { get; }

        public ColorFilter ColorFilter { get; private set; }

        public int[] GetState() => _state;

        public abstract void Draw(Canvas canvas);

        public abstract void SetAlpha(int alpha);

        public virtual void SetColorFilter(ColorFilter colorFilter)
        {
            ColorFilter = colorFilter;
        }

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => SetColorFilter(new PorterDuffColorFilter(color, mode));

        public void ClearColorFilter() => SetColorFilter(null);

        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);

        /// <summary>Sets the view state (Android.Resource.Attribute.State* ids); true when the drawable changed.</summary>
        public bool SetState(int[] stateSet)
        {
            var state = stateSet ?? new int[0];
            if (_state.SequenceEqual(state))
            {
                return false;
            }
            _state = state;
            return OnStateChange(state);
        }

        protected virtual bool OnStateChange(int[] state) => false;

        public void InvalidateSelf()
        {
        }

        public Drawable Mutate() => this;
    }

    /// <summary>A bitmap, drawn stretched to the bounds.</summary>
    public partial class BitmapDrawable : Drawable
    {
        private int _alpha = 255;

        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public override int IntrinsicWidth => Bitmap?.Width ?? -1;

        public override int IntrinsicHeight => Bitmap?.Height ?? -1;

        public override int Opacity => -3;

        public override void SetAlpha(int alpha) => _alpha = alpha;

        public override void Draw(Canvas canvas)
        {
            if (Bitmap == null)
            {
                return;
            }
            using (var paint = new Paint(PaintFlags.FilterBitmap) { Alpha = _alpha })
            {
                paint.SetColorFilter(ColorFilter);
                canvas.DrawBitmap(Bitmap, null, Bounds, paint);
            }
        }
    }

    /// <summary>One colour filling the bounds.</summary>
    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public override int Opacity => Color.A == 255 ? -1 : Color.A == 0 ? -2 : -3;

        public override void SetAlpha(int alpha) => Color = new Color(Color.R, Color.G, Color.B, alpha);

        public override void Draw(Canvas canvas)
        {
            using (var paint = new Paint { Color = Color })
            {
                paint.SetColorFilter(ColorFilter);
                canvas.DrawRect(Bounds, paint);
            }
        }
    }

    public enum ShapeType
    {
        Rectangle = 0,
        Oval = 1,
    }

    /// <summary>A rectangle or oval: filled, stroked, with rounded corners.</summary>
    public partial class GradientDrawable : Drawable
    {
        private Color _color = Color.Transparent;

        private int _strokeWidth;

        private Color _strokeColor;

        private float _cornerRadius;

        private float[] _cornerRadii;

        private int _width = -1;

        private int _height = -1;

        public GradientDrawable()
        {
        }

        public ShapeType Shape { get; private set; }

        public override int IntrinsicWidth => _width;

        public override int IntrinsicHeight => _height;

        public override int Opacity => -3;

        public void SetShape(ShapeType shape) => Shape = shape;

        public void SetColor(Color argb) => _color = argb;

        public void SetColor(int argb) => _color = new Color(argb);

        public void SetStroke(int width, Color color)
        {
            _strokeWidth = width;
            _strokeColor = color;
        }

        public void SetCornerRadius(float radius) => _cornerRadius = radius;

        public void SetCornerRadii(float[] radii) => _cornerRadii = radii;

        public void SetSize(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public override void SetAlpha(int alpha) => _color = new Color(_color.R, _color.G, _color.B, alpha);

        public override void Draw(Canvas canvas)
        {
            var rect = new RectF(Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Bottom);
            float radius = _cornerRadii != null && _cornerRadii.Length > 0 ? _cornerRadii.Max() : _cornerRadius;
            using (var fill = new Paint(PaintFlags.AntiAlias) { Color = _color })
            {
                fill.SetColorFilter(ColorFilter);
                DrawShape(canvas, rect, radius, fill);
                if (_strokeWidth > 0)
                {
                    fill.Color = _strokeColor;
                    fill.SetStyle(Paint.Style.Stroke);
                    fill.StrokeWidth = _strokeWidth;
                    DrawShape(canvas, rect, radius, fill);
                }
            }
        }

        private void DrawShape(Canvas canvas, RectF rect, float radius, Paint paint)
        {
            if (Shape == ShapeType.Oval)
            {
                canvas.DrawOval(rect, paint);
            }
            else
            {
                canvas.DrawRoundRect(rect, radius, radius, paint);
            }
        }
    }

    /// <summary>Drawables drawn over each other, each inset into the bounds.</summary>
    public partial class LayerDrawable : Drawable
    {
        private readonly Drawable[] _layers;

        private readonly Rect[] _insets;

        public LayerDrawable(Drawable[] layers)
        {
            _layers = layers;
            _insets = layers.Select(_ => new Rect()).ToArray();
        }

        public void SetLayerInset(int index, int l, int t, int r, int b) => _insets[index] = new Rect(l, t, r, b);

        public override int Opacity => -3;

        public override void SetAlpha(int alpha)
        {
            foreach (var layer in _layers)
            {
                layer.SetAlpha(alpha);
            }
        }

        public override void Draw(Canvas canvas)
        {
            for (int i = 0; i < _layers.Length; i++)
            {
                _layers[i].SetBounds(Bounds.Left + _insets[i].Left, Bounds.Top + _insets[i].Top, Bounds.Right - _insets[i].Right, Bounds.Bottom - _insets[i].Bottom);
                _layers[i].Draw(canvas);
            }
        }
    }

    /// <summary>A stretchable image (drawn stretched).</summary>
    public partial class NinePatchDrawable : BitmapDrawable
    {
        public NinePatchDrawable(Android.Content.Res.Resources res, Bitmap bitmap) : base(res, bitmap)
        {
        }
    }

    /// <summary>A shape filled with the paint's colour or its shader.</summary>
    public partial class ShapeDrawable : Drawable
    {
        private ShaderFactory _shaderFactory;

        public ShapeDrawable(Shape shape)
        {
            Shape = shape;
        }

        public Shape Shape { get; set; }

        public Paint Paint { get; } = new Paint(PaintFlags.AntiAlias);

        public override int Opacity => -3;

        public override void SetAlpha(int alpha) => Paint.Alpha = alpha;

        public void SetShaderFactory(ShaderFactory fact) => _shaderFactory = fact;

        public override void Draw(Canvas canvas)
        {
            if (_shaderFactory != null)
            {
                Paint.SetShader(_shaderFactory.Resize(Bounds.Width(), Bounds.Height()));
            }
            Paint.SetColorFilter(ColorFilter);
            canvas.Save();
            canvas.Translate(Bounds.Left, Bounds.Top);
            if (Shape != null)
            {
                Shape.Resize(Bounds.Width(), Bounds.Height());
                Shape.Draw(canvas, Paint);
            }
            else
            {
                canvas.DrawRect(0, 0, Bounds.Width(), Bounds.Height(), Paint);
            }
            canvas.Restore();
        }

        public abstract partial class ShaderFactory : Java.Lang.Object
        {
            public abstract Shader Resize(int width, int height);
        }
    }

    /// <summary>One drawable a state set; the first set that matches the view's state is drawn.</summary>
    public partial class StateListDrawable : Drawable
    {
        private readonly List<KeyValuePair<int[], Drawable>> _states = new List<KeyValuePair<int[], Drawable>>();

        public StateListDrawable()
        {
        }

        /// <summary>The drawable for the current state.</summary>
        public Drawable Current => _states.FirstOrDefault(s => StateSet.StateSetMatches(s.Key, GetState())).Value;

        public override int IntrinsicWidth => Current?.IntrinsicWidth ?? -1;

        public override int IntrinsicHeight => Current?.IntrinsicHeight ?? -1;

        public override int Opacity => -3;

        public void AddState(int[] stateSet, Drawable drawable) => _states.Add(new KeyValuePair<int[], Drawable>(stateSet, drawable));

        public override void SetAlpha(int alpha)
        {
            foreach (var state in _states)
            {
                state.Value?.SetAlpha(alpha);
            }
        }

        protected override bool OnStateChange(int[] state) => true;

        public override void Draw(Canvas canvas)
        {
            var current = Current;
            if (current != null)
            {
                current.Bounds = Bounds;
                current.SetColorFilter(ColorFilter);
                current.Draw(canvas);
            }
        }
    }
}
