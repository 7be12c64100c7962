/*
 * Image view that sizes itself from its drawable's aspect ratio. After the normal measure pass, it
 * takes the size from the height measure spec and caps it at the drawable's intrinsic height. It
 * then derives the width from the width-to-height ratio.
 */
#region paket

using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

#endregion paket

namespace Smartphone.App.Android.UI.Widget
{
    public class ResizableImageView : ImageView
    {
        public ResizableImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ResizableImageView(Context context) : base(context)
        {
        }

        public ResizableImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ResizableImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            Drawable d = Drawable;

            // With no drawable, the dimensions from the base measure pass stay as they are.
            if (d == null)
                return;

            var intriinsicWidth = d.IntrinsicWidth;
            var intriinsicHeight = d.IntrinsicHeight;

            // Drawables without an intrinsic size report -1, so clamping to 1 avoids dividing by
            // zero or getting a negative ratio.
            if (intriinsicWidth <= 0)  
                intriinsicWidth = 1;

            if (intriinsicHeight <= 0) 
                intriinsicHeight = 1;

            var ratio = (float)intriinsicWidth / (float)intriinsicHeight;

            // Example: a 200x100 drawable gives ratio 2. With a height spec size of 80, height is
            // min(80, 100) = 80 and the width becomes 160.
            var width = View.MeasureSpec.GetSize(heightMeasureSpec);
            var height = Math.Min(width, intriinsicHeight);
            var actualWidth = height * ratio;

            SetMeasuredDimension((int)actualWidth, (int)height);
        }
    }
}
