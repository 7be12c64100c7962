// Stand-in for Javax.Microedition.Khronos.Egl and .Opengles (Mono.Android): the EGL config and GL10 types of the renderer callbacks.
using System;
using Android.Runtime;

namespace Javax.Microedition.Khronos.Egl
{
    public abstract partial class EGLConfig : Java.Lang.Object
    {
        protected EGLConfig(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Javax.Microedition.Khronos.Opengles
{
    public partial interface IGL10 : IJavaObject
    {
    }
}
