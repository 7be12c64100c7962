/*
 * Wraps a Java DataCaptureViewSizeListener as IDataCaptureViewSizeListener and relays
 * onSizeChanged in both directions. From .NET, OnSizeChanged resolves the four-argument Java
 * method once per instance, converts the view to its Java handle and calls the method through JNI.
 * From Java, the static n_ entry point maps the receiver and the view handle to managed objects
 * and then calls the interface method. The constructor validates the handle and keeps the global
 * class reference that the method lookup needs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Lang;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI
{
    [Register("com/evsanix/datacapture/core/ui/DataCaptureViewSizeListener", DoNotGenerateAcw = true)]
    internal class IDataCaptureViewSizeListenerInvoker : global::Java.Lang.Object, IDataCaptureViewSizeListener
    {
        /// <summary>
        /// Concrete class of the wrapped listener, held as a global reference. OnSizeChanged uses
        /// it for the method lookup, and Dispose frees it.
        /// </summary>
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
        public static IDataCaptureViewSizeListener GetObject(IntPtr handle, JniHandleOwnership transfer)
        {
            global::Evsanix.DataCapture.Core.UI.IDataCaptureViewSizeListener obj = global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.UI.IDataCaptureViewSizeListener>(handle, transfer);
            return obj;
        }
        static IntPtr Validate(IntPtr handle)
        {
            // Rejects a handle whose object is not a DataCaptureViewSizeListener here, before the
            // base constructor can wrap it.
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new InvalidCastException($"Unable to convert instance of type '{JNIEnv.GetClassNameFromInstance(handle)}' to type 'com.evsanix.datacapture.core.ui.DataCaptureViewSizeListener'.");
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
        public IDataCaptureViewSizeListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
        {
            IntPtr native_class = JNIEnv.GetObjectClass(((global::Java.Lang.Object) this).Handle);
            // Makes the class reference global so it lasts beyond this constructor, then frees the
            // local reference that GetObjectClass returned.
            class_ref = JNIEnv.NewGlobalRef(native_class);
            JNIEnv.DeleteLocalRef(native_class);
        }
        /// <summary>
        /// Static, so every instance shares one native callback; the handler getter below builds it
        /// lazily.
        /// </summary>
        static Delegate cb_onSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_III;
        IntPtr id_onSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_III;
        private static Delegate GetOnSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_IIIHandler()
        {
            // The _JniMarshal_PPLIII_V delegate type sets the native shape: the JNIEnv and this
            // pointers, one object reference, three ints and no return value.
            if (cb_onSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_III == null)
                cb_onSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_III = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLIII_V) n_OnSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_III);
            return cb_onSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_III;
        }

        static void n_OnSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_III(IntPtr jnienv, IntPtr native__this, IntPtr native_view, int width, int height, int screenRotation)
        {
            global::Evsanix.DataCapture.Core.UI.IDataCaptureViewSizeListener __this = global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.UI.IDataCaptureViewSizeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Turns the view handle into a managed DataCaptureView without taking ownership of it;
            // a zero handle gives null.
            global::Evsanix.DataCapture.Core.UI.DataCaptureView view = global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.UI.DataCaptureView> (native_view, JniHandleOwnership.DoNotTransfer);
            __this.OnSizeChanged (view, width, height, screenRotation);
        }

        public unsafe void OnSizeChanged(global::Evsanix.DataCapture.Core.UI.DataCaptureView view, int width, int height, int screenRotation)
        {
            // Resolved once per instance from class_ref. The signature names a DataCaptureView
            // object, then three ints and a void return.
            if (id_onSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_III == IntPtr.Zero)
                id_onSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_III = JNIEnv.GetMethodID(class_ref, "onSizeChanged", "(Lcom/evsanix/datacapture/core/ui/DataCaptureView;III)V");
            JValue* __args = stackalloc JValue [4];
            // A null view is sent to Java as a null reference (IntPtr.Zero) instead of being
            // dereferenced.
            __args [0] = new JValue (view == null ? IntPtr.Zero : ((global::Java.Lang.Object) view).Handle);
            __args [1] = new JValue (width);
            __args [2] = new JValue (height);
            __args [3] = new JValue (screenRotation);
            // Calls the Java method on the wrapped object's handle with the four packed arguments
            // in their declared order.
            JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_III, __args);
        }
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/DataCaptureViewSizeListener", typeof (IDataCaptureViewSizeListenerInvoker));
    }

}
