/*
 * Mirrors a Java enum of overlay styles in C#. The two constants are read from Java static fields
 * on each access, while ValueOf and Values call the Java enum's static lookup methods. All of it
 * goes through one shared JniPeerMembers table keyed by the Java class name. There is no public
 * constructor; instances come from wrapping references that Java returns.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Barcode.UI.Overlay
{
    /// <summary>
    /// Binds to the existing Java enum class; DoNotGenerateAcw stops the build from emitting a Java
    /// callable wrapper for it.
    /// </summary>
    [Register("com/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle", DoNotGenerateAcw = true)]
    public sealed class BarcodeCaptureOverlayStyle : Java.Lang.Enum
    {
        private static readonly JniPeerMembers _members =
            new XAPeerMembers("com/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle", typeof(BarcodeCaptureOverlayStyle));

        /// <summary>
        /// Each access reads Java's static FRAME field again and wraps the result, taking over the
        /// returned local reference.
        /// </summary>
        [Register("FRAME")]
        public static BarcodeCaptureOverlayStyle Frame
        {
            get
            {
                const string fieldId = "FRAME.Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;";
                var fieldValue = _members.StaticFields.GetObjectValue(fieldId);
                return Java.Lang.Object.GetObject<BarcodeCaptureOverlayStyle>(fieldValue.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Same pattern as Frame, reading the LEGACY static field.
        /// </summary>
        [Register("LEGACY")]
        public static BarcodeCaptureOverlayStyle Legacy
        {
            get
            {
                const string fieldId = "LEGACY.Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;";
                var fieldValue = _members.StaticFields.GetObjectValue(fieldId);
                return Java.Lang.Object.GetObject<BarcodeCaptureOverlayStyle>(fieldValue.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Raw JNI class handle for the Java enum class.
        /// </summary>
        internal static IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers => _members;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Used by the binding runtime to wrap an enum constant that Java returns, with transfer
        /// deciding ownership of the reference.
        /// </summary>
        internal BarcodeCaptureOverlayStyle(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Looks up a constant by its Java name, so "FRAME" yields the same constant as Frame; what
        /// happens for an unknown name is decided by Java's valueOf. The temporary name string's
        /// local reference is deleted in finally.
        /// </summary>
        [Register("valueOf", "(Ljava/lang/String;)Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;", "")]
        public static unsafe BarcodeCaptureOverlayStyle ValueOf(string name)
        {
            const string id = "valueOf.(Ljava/lang/String;)Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;";
            IntPtr nativeName = JNIEnv.NewString(name);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(nativeName);
                var result = _members.StaticMethods.InvokeObjectMethod(id, args);
                return Java.Lang.Object.GetObject<BarcodeCaptureOverlayStyle>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeName);
            }
        }

        /// <summary>
        /// JNIEnv.GetArray turns the returned Java array into a C# array of wrappers and takes over
        /// the array's local reference.
        /// </summary>
        [Register("values", "()[Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;", "")]
        public static unsafe BarcodeCaptureOverlayStyle[] Values()
        {
            const string id = "values.()[Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;";
            var result = _members.StaticMethods.InvokeObjectMethod(id, null);
            return (BarcodeCaptureOverlayStyle[])JNIEnv.GetArray(result.Handle, JniHandleOwnership.TransferLocalRef, typeof(BarcodeCaptureOverlayStyle));
        }
    }
}
