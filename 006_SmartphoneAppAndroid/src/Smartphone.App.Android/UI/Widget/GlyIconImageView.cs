/*
 * An ImageView that, after normal measuring, sets its height to its larger measured side and its
 * width to that size capped at MaxWidth.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Smartphone.App.Android.UI.Widget
{
    public class GlyIconImageView : ImageView
    {
        public GlyIconImageView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
        }

        public GlyIconImageView(Context context) : base(context)
        {
        }

        public GlyIconImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public GlyIconImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
        }

        public GlyIconImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
            attrs, defStyleAttr, defStyleRes)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // For example, 40 by 60 with MaxWidth 50 gives size 60 and a result of 50 by 60. An
            // already square result is left unchanged, even if it is wider than MaxWidth.
            var size = Math.Max(MeasuredWidth, MeasuredHeight);
            var measuredSize = size;

            if (measuredSize > MaxWidth)
            {
                measuredSize = MaxWidth;
            }

            if ((size != MeasuredWidth) || (size != MeasuredHeight))
            {
                SetMeasuredDimension(measuredSize, size);
            }
        }
    }
}
