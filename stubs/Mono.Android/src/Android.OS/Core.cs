// Stand-in for Android.OS basics: Bundle, Handler, Looper, IParcelable (Mono.Android); members the app and the bindings call only.
using System;
using Android.Runtime;

namespace Android.OS
{
    public sealed partial class Bundle : Java.Lang.Object
    {
        public Bundle()
        {
        }

        internal Bundle(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class Handler : Java.Lang.Object
    {
        public Handler()
        {
        }

        public Handler(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Handler(Looper looper)
        {
        }
    }

    public sealed partial class Looper : Java.Lang.Object
    {
        internal Looper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial interface IParcelable : Android.Runtime.IJavaObject
    {

    }

    public partial interface IBinder : Android.Runtime.IJavaObject
    {

    }
}
