/*
 * Text fields that show an icon at the end of the text, sized to fit the inner height. Both view
 * classes store the icon when it is set and call ApplyDrawable again on every size change. This
 * matters because the height is usually still zero when the icon is assigned before layout.
 */
#region paket

using Android.Graphics.Drawables;
using Android.Widget;

#endregion paket

namespace Smartphone.App.Android.UI.Widget
{
    public class EditTextWithIcon : Google.Android.Material.TextField.TextInputEditText, IDisposableControl
    {
        private Drawable _icon;
        private bool _disposed;

        public EditTextWithIcon(global::Android.Content.Context context) : base(context)
        {
        }

        public Drawable Icon
        {
            set
            {
                // The property is write-only; the icon is kept so that OnSizeChanged can rescale
                // it.
                _icon = value;
                this.ApplyDrawable(Height, _icon);
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            this.ApplyDrawable(h, _icon);
            base.OnSizeChanged(w, h, oldw, oldh);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The flag is set after base disposal and is read through IsDisposed.
            _disposed = true;
        }

        public bool IsDisposed => _disposed;
    }

    public static class TextViewExtensions
    {
        public static void ApplyDrawable(this TextView view, int height, Drawable drawable)
        {
            // The icon becomes a square as tall as the inner height; height 120 with 20 pixels of
            // top and bottom padding gives 80x80. At zero height the bounds are left untouched but
            // the drawable is still attached. A null drawable removes the end icon.
            int padding = height - (view.PaddingTop + view.PaddingBottom);
            if (drawable != null && height > 0)
            {
                drawable.SetBounds(0, 0, padding, padding);
            }

            // Relative placement puts the icon at the end: the right side in left-to-right layouts
            // and the left side in right-to-left ones.
            view.SetCompoundDrawablesRelative(null, null, drawable, null);
        }
    }

    public class TextViewWithIcon : TextView
    {
        private Drawable _icon;

        public TextViewWithIcon(global::Android.Content.Context context) : base(context)
        {
            
        }

        public Drawable Icon
        {
            set
            {
                _icon = value;
                this.ApplyDrawable(Height, _icon);
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            this.ApplyDrawable(h, _icon);
            base.OnSizeChanged(w, h, oldw, oldh);
        }
    }
}
