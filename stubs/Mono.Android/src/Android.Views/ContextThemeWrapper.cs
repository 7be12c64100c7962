// Stand-in for Android.Views.ContextThemeWrapper (Mono.Android); members the app and the bindings call only.
using System;
using Android.Runtime;

namespace Android.Views
{
    public partial class ContextThemeWrapper : Android.Content.ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }

        public ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
