// Stand-in for the Android view hierarchy base classes (Mono.Android); members the app and the bindings call only.
using System;
using Android.Runtime;

namespace Android.Views
{
    public partial class View : Java.Lang.Object
    {
        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public View(Android.Content.Context context)
        {
        }

        public View(Android.Content.Context context, Android.Util.IAttributeSet attrs)
        {
        }

        public View(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr)
        {
        }
    }

    public abstract partial class ViewGroup : View
    {
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected ViewGroup(Android.Content.Context context) : base(context)
        {
        }

        protected ViewGroup(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }

    public partial class SurfaceView : View
    {
        public SurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SurfaceView(Android.Content.Context context) : base(context)
        {
        }

        public SurfaceView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SurfaceView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }
}
