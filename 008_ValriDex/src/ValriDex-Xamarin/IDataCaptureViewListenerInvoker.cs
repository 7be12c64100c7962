/*
 * Wraps a Java DataCaptureViewListener for use from .NET and relays calls in both directions. A
 * managed call to OnSizeChanged looks up the Java method on the object's class once, packs the
 * three ints and invokes the method through JNI. The static n_OnSizeChanged_III is the native
 * entry point: it finds the managed listener for a Java receiver and forwards the same arguments
 * to it. The constructor validates the handle and stores the class reference that both the method
 * lookup and Dispose rely on.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Lang;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI
{
    [Register("com/evsanix/datacapture/core/ui/DataCaptureViewListener", DoNotGenerateAcw = true)]
    internal class IDataCaptureViewListenerInvoker : global::Java.Lang.Object, IDataCaptureViewListener
    {
        nint class_ref;
        private static IntPtr java_class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }
        public static IDataCaptureViewListener GetObject(IntPtr handle, JniHandleOwnership transfer)
        {
            global::Evsanix.DataCapture.Core.UI.IDataCaptureViewListener obj = global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.UI.IDataCaptureViewListener>(handle, transfer);
            return obj;
        }
        static IntPtr Validate(IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new InvalidCastException($"Unable to convert instance of type '{JNIEnv.GetClassNameFromInstance(handle)}' to type 'com.evsanix.datacapture.core.ui.DataCaptureViewListener'.");
            return handle;
        }
        protected override void Dispose(bool disposing)
        {
            if (class_ref != IntPtr.Zero) {
                JNIEnv.DeleteGlobalRef(class_ref);
            }
            class_ref = IntPtr.Zero;
            base.Dispose(disposing);
        }
        public IDataCaptureViewListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
        {
            IntPtr native_class = JNIEnv.GetObjectClass(((global::Java.Lang.Object) this).Handle);
            class_ref = JNIEnv.NewGlobalRef(native_class);
            JNIEnv.DeleteLocalRef(native_class);
        }
        /// <summary>
        /// Callback delegate shared by all instances. It is created on the first
        /// GetOnSizeChanged_IIIHandler call and reused after that.
        /// </summary>
        static Delegate cb_onSizeChanged_III;
        /// <summary>
        /// Per-instance cache of the Java method ID, resolved against class_ref on first use; zero
        /// means it has not been looked up yet.
        /// </summary>
        IntPtr id_onSizeChanged_III;
        private static Delegate GetOnSizeChanged_IIIHandler()
        {
            // Wraps n_OnSizeChanged_III in the _JniMarshal_PPIII_V shape (two pointers, three
            // ints, void return) so native code can call it.
            if (cb_onSizeChanged_III == null)
                cb_onSizeChanged_III = JNINativeWrapper.CreateDelegate((_JniMarshal_PPIII_V) n_OnSizeChanged_III);
            return cb_onSizeChanged_III;
        }

        static void n_OnSizeChanged_III(IntPtr jnienv, IntPtr native__this, int width, int height, int screenRotation)
        {
            // DoNotTransfer leaves the Java reference with the caller. The managed listener for
            // native__this is found or created and then called through the interface.
            global::Evsanix.DataCapture.Core.UI.IDataCaptureViewListener __this = global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.UI.IDataCaptureViewListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnSizeChanged (width, height, screenRotation);
        }

        public unsafe void OnSizeChanged(int width, int height, int screenRotation)
        {
            // Looks up the method from class_ref using the JNI signature (III)V, which means three
            // ints and a void return, and keeps the ID for later calls.
            if (id_onSizeChanged_III == IntPtr.Zero)
                id_onSizeChanged_III = JNIEnv.GetMethodID(class_ref, "onSizeChanged", "(III)V");
            // Fills a stack buffer in the Java parameter order: width, height, screenRotation.
            JValue* __args = stackalloc JValue [3];
            __args [0] = new JValue (width);
            __args [1] = new JValue (height);
            __args [2] = new JValue (screenRotation);
            JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onSizeChanged_III, __args);
        }
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/DataCaptureViewListener", typeof (IDataCaptureViewListenerInvoker));
    }

}
