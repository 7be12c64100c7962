/// <summary>
/// Delegate signatures for native JNI callbacks. Each one takes the JNI environment pointer and the
/// klass handle, then the parameters coded after "PP" (L for an IntPtr handle, Z for bool). The
/// letter after the last underscore gives the return type: V for void, L for IntPtr, Z for bool.
/// </summary>
internal delegate void _JniMarshal_PPLLL_V(global::System.IntPtr jnienv, global::System.IntPtr klass, global::System.IntPtr p0, global::System.IntPtr p1, global::System.IntPtr p2);
internal delegate global::System.IntPtr _JniMarshal_PPL_L(global::System.IntPtr jnienv, global::System.IntPtr klass, global::System.IntPtr p0);
internal delegate void _JniMarshal_PPL_V(global::System.IntPtr jnienv, global::System.IntPtr klass, global::System.IntPtr p0);
internal delegate void _JniMarshal_PPZ_V(global::System.IntPtr jnienv, global::System.IntPtr klass, bool p0);
internal delegate global::System.IntPtr _JniMarshal_PP_L(global::System.IntPtr jnienv, global::System.IntPtr klass);
internal delegate bool _JniMarshal_PP_Z(global::System.IntPtr jnienv, global::System.IntPtr klass);
