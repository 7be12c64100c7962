/*
 * A ScrollView that only takes part in touch handling while its content is taller than the view
 * itself. When the content is shorter, gestures pass through to other views.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Smartphone.App.Android.UI.Widget
{
    public class LockableScrollView : ScrollView
    {
        protected LockableScrollView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public LockableScrollView(Context context) : base(context)
        {
        }

        public LockableScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LockableScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Returns true when the first child's height plus top and bottom padding is greater than
        /// this view's height. For example, Height 800 with a 700 child and 50 + 50 padding gives
        /// 800 &lt; 800, which is false. With no child it returns false.
        /// </summary>
        protected bool CanScroll()
        {
            var child = GetChildAt(0);
            if (child != null)
            {
                var childHeight = child.Height;
                return Height < childHeight + PaddingTop + PaddingBottom;
            }

            return false;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down)
            {
                // Returning false for Down makes Android stop sending the rest of that gesture to
                // this view.
                return CanScroll() && base.OnTouchEvent(ev);
            }

            return base.OnTouchEvent(ev);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return CanScroll() && base.OnInterceptTouchEvent(ev);
        }
    }
}
