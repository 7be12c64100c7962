// Stand-in for Android.Graphics.Drawables.Drawable (Mono.Android); members the app and the bindings call only.
using System;
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object
    {
        protected Drawable()
        {
        }

        protected Drawable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
