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
    }
}
