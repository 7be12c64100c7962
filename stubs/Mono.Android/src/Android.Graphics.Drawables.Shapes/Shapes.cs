// Stand-in for Android.Graphics.Drawables.Shapes (Mono.Android): the shapes a ShapeDrawable draws.
using System.Linq;

namespace Android.Graphics.Drawables.Shapes
{
    public abstract partial class Shape : Java.Lang.Object
    {
        public float Width { get; private set; }

        public float Height { get; private set; }

        public void Resize(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public abstract void Draw(Canvas canvas, Paint paint);
    }

    /// <summary>A rectangle with rounded corners (the largest outer radius for all corners).</summary>
    public partial class RoundRectShape : Shape
    {
        private readonly float[] _outerRadii;

        public RoundRectShape(float[] outerRadii, RectF inset, float[] innerRadii)
        {
            _outerRadii = outerRadii;
        }

        public override void Draw(Canvas canvas, Paint paint)
        {
            float radius = _outerRadii == null || _outerRadii.Length == 0 ? 0 : _outerRadii.Max();
            canvas.DrawRoundRect(new RectF(0, 0, Width, Height), radius, radius, paint);
        }
    }
}
