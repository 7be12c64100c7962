// Stand-in for AndroidX.AppCompat.Graphics.Drawable.DrawerArrowDrawable (Xamarin.AndroidX): the hamburger icon that turns into an arrow; it keeps its colour and progress.
using Android.Content;

namespace AndroidX.AppCompat.Graphics.Drawable
{
    public partial class DrawerArrowDrawable : Android.Graphics.Drawables.Drawable
    {
        public DrawerArrowDrawable(Context context)
        {
        }

        /// <summary>The colour of the bars, as ARGB.</summary>
        public virtual int Color { get; set; } = unchecked((int)0xFFFFFFFF);

        /// <summary>0 for the hamburger, 1 for the arrow.</summary>
        public virtual float Progress { get; set; }

        public override int Opacity => -3; // PixelFormat.Translucent

        public override void Draw(Android.Graphics.Canvas canvas)
        {
            var paint = new Android.Graphics.Paint { Color = new Android.Graphics.Color(Color), StrokeWidth = 2 };
            var bounds = Bounds;
            for (var bar = 1; bar <= 3; bar++)
            {
                var y = bounds.Top + bounds.Height() * bar / 4f;
                canvas.DrawLine(bounds.Left, y, bounds.Right, y, paint);
            }
        }

        public override void SetAlpha(int alpha)
        {
            Color = (Color & 0x00FFFFFF) | (alpha << 24);
        }
    }
}
