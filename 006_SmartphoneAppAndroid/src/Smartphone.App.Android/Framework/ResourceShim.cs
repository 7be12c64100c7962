/*
 * Resources wrapper that tints selected drawables with the theme highlight as they are loaded. The
 * static constructor reflects over the generated Resource.Drawable fields and collects every id
 * whose field name has a fixed prefix but not the switch variant of it. Both GetDrawable overloads
 * then pass their result through ApplyColorFilter.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Smartphone.App.Android.Framework.Theming;

namespace Smartphone.App.Android.Framework
{
    public class ResourceShim : Resources
    {
        private static readonly HashSet<int> ResourceDrawables;

        static ResourceShim()
        {
            ResourceDrawables = new HashSet<int>(typeof(Resource.Drawable).GetFields()
                .Where(f => f.Name.StartsWith("pelsaro_", global::System.StringComparison.OrdinalIgnoreCase)
                            && !f.Name.StartsWith("pelsaro_switch", global::System.StringComparison.OrdinalIgnoreCase))
                .Select(f => (int) f.GetValue(null)));
        }

        public ResourceShim(Resources resource)
            : base(resource.Assets, resource.DisplayMetrics, resource.Configuration)
        {
        }

        protected ResourceShim(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override Drawable GetDrawable(int id)
        {
            Drawable drawable = base.GetDrawable(id);
            return ApplyColorFilter(id, drawable);
        }

        public override Drawable GetDrawable(int id, Theme theme)
        {
            Drawable drawable = base.GetDrawable(id, theme);
            return ApplyColorFilter(id, drawable);
        }

        /// <summary>
        /// Only bitmap and nine-patch drawables are tinted. Multiply scales each pixel by the
        /// highlight, so white areas take the highlight color and black stays black. Other ids and
        /// drawable types come back untouched.
        /// </summary>
        private Drawable ApplyColorFilter(int id, Drawable drawable)
        {
            if (drawable != null && ResourceDrawables.Contains(id))
            {
                (drawable as BitmapDrawable)?.SetColorFilter(ThemeProvider.Highlight, PorterDuff.Mode.Multiply);
                (drawable as NinePatchDrawable)?.SetColorFilter(ThemeProvider.Highlight, PorterDuff.Mode.Multiply);
            }
            return drawable;
        }
    }
}
