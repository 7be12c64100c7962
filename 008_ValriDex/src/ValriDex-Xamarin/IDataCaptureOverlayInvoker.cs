/*
 * Lets a Java object that implements the DataCaptureOverlay interface be handled as
 * IDataCaptureOverlay in .NET. Construction validates the handle against the interface class and
 * keeps a global reference to the object's own class for ThresholdClass. Dispose drops that
 * reference before the base cleanup runs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Lang;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Overlay
{
    [Register("com/evsanix/datacapture/core/ui/overlay/DataCaptureOverlay", DoNotGenerateAcw = true)]
    internal class IDataCaptureOverlayInvoker : global::Java.Lang.Object, IDataCaptureOverlay
    {
        /// <summary>
        /// Stores the object's concrete Java class as a global reference; the value is IntPtr.Zero
        /// once the object is disposed.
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
        public static IDataCaptureOverlay GetObject(IntPtr handle, JniHandleOwnership transfer)
        {
            // Delegates to Java.Lang.Object.GetObject, which finds or builds the managed peer for
            // the handle; transfer decides who owns the reference.
            global::Evsanix.DataCapture.Core.UI.Overlay.IDataCaptureOverlay obj = global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.UI.Overlay.IDataCaptureOverlay>(handle, transfer);
            return obj;
        }
        static IntPtr Validate(IntPtr handle)
        {
            // Checks the handle against the interface class before the base constructor accepts
            // it, so a wrong object fails with a cast error that names its real class.
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new InvalidCastException($"Unable to convert instance of type '{JNIEnv.GetClassNameFromInstance(handle)}' to type 'com.evsanix.datacapture.core.ui.overlay.DataCaptureOverlay'.");
            return handle;
        }
        protected override void Dispose(bool disposing)
        {
            // This guard keeps a repeated Dispose from freeing the same global reference twice.
            if (class_ref != IntPtr.Zero) {
                JNIEnv.DeleteGlobalRef(class_ref);
            }
            class_ref = IntPtr.Zero;
            base.Dispose(disposing);
        }
        public IDataCaptureOverlayInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
        {
            // Gets the runtime class of the wrapped object, keeps it as a global reference and
            // releases the temporary local one.
            IntPtr native_class = JNIEnv.GetObjectClass(((global::Java.Lang.Object) this).Handle);
            class_ref = JNIEnv.NewGlobalRef(native_class);
            JNIEnv.DeleteLocalRef(native_class);
        }
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/overlay/DataCaptureOverlay", typeof (IDataCaptureOverlayInvoker));
    }

}
