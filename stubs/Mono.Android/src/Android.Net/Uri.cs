// Stand-in for Android.Net.Uri (Mono.Android): an immutable URI reference.
using System;
using Android.Runtime;

namespace Android.Net
{
    public abstract partial class Uri : Java.Lang.Object
    {
        protected Uri()
        {
        }

        protected Uri(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
