// Stand-in for Android.Util.IAttributeSet (Mono.Android); members the app and the bindings call only.
using System;
using Android.Runtime;

namespace Android.Util
{
    public partial interface IAttributeSet : Android.Runtime.IJavaObject
    {

    }
}
