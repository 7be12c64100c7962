// Stand-in for the Android Context family and component base classes (Mono.Android); members the app and the bindings call only.
using System;
using Android.Runtime;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        protected Context()
        {
        }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class ContextWrapper : Context
    {
        public ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ContextWrapper(Android.Content.Context @base)
        {
        }

        protected ContextWrapper()
        {
        }
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver()
        {
        }

        protected BroadcastReceiver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public abstract partial class ContentProvider : Java.Lang.Object
    {
        protected ContentProvider()
        {
        }

        protected ContentProvider(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class Intent : Java.Lang.Object
    {
        public Intent()
        {
        }

        public Intent(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial interface IDialogInterface : Android.Runtime.IJavaObject
    {

    }
}
