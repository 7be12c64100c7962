/*
 * Exposes a Java barcode capture mode to C# by forwarding each property and method through JNI to
 * the matching Java member. Every member goes through the shared _members cache. It looks up a
 * Java method by a name-plus-signature key, packs the arguments into stack-allocated
 * JniArgumentValue slots, and wraps any returned Java reference as a managed object. A managed
 * object argument is passed as its JNI handle, or as a null handle when it is null, and
 * GC.KeepAlive holds it until the Java call returns. The only constructor wraps an existing Java
 * reference, so new instances come from the static factories wrapping what Java returns.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Evsanix.DataCapture.Core.Additions;
using Evsanix.DataCapture.Core.Capture;

namespace Evsanix.DataCapture.Barcode.Capture
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCapture']"
    [global::Android.Runtime.Register("com/evsanix/datacapture/barcode/capture/BarcodeCapture", DoNotGenerateAcw=true)]
    public sealed partial class BarcodeCapture : global::Java.Lang.Object, global::Evsanix.DataCapture.Core.Capture.IDataCaptureMode
    {
        /// <summary>
        /// Per-class JNI lookup cache for the Java BarcodeCapture class. Each member below hands it
        /// an __id of the form name.signature, and the Java method is looked up by that key when
        /// the call is made, so a mistyped __id fails at run time rather than at build.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/capture/BarcodeCapture", typeof (BarcodeCapture));

        /// <summary>
        /// Raw JNI handle of the Java class, for other code in the assembly that needs the class
        /// reference directly.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Gives the shared lookup cache to the Java.Lang.Object base, so calls made by the base
        /// class resolve against this same Java class.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType tell the base Java.Lang.Object which Java class and
        /// which managed type this binding stands for. Both are read from the same cache, so they
        /// always match each other.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java object; transfer says whether the wrapper takes over, copies or
        /// borrows the given reference. GetObject relies on this constructor when a Java call
        /// returns a BarcodeCapture, which is how Create and FromJson produce their results.
        /// </summary>
        internal BarcodeCapture (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Read-only property. Every read makes a fresh JNI call, and nothing is cached on the C#
        /// side.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureLicenseInfo BarcodeCaptureLicenseInfo {
            [global::Android.Runtime.Register ("getBarcodeCaptureLicenseInfo", "()Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureLicenseInfo;", "")]
            get {
                // Method name followed by the JNI signature. It must match the Java declaration
                // exactly, because it is the key used to find the method.
                const string __id = "getBarcodeCaptureLicenseInfo.()Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureLicenseInfo;";
                try {
                    // Nonvirtual call: runs BarcodeCapture's own Java implementation directly,
                    // without virtual dispatch.
                    var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
                    // TransferLocalRef hands the local reference returned by JNI to the wrapper,
                    // so it is released after wrapping instead of piling up in the local reference
                    // table. A Java null comes back as a C# null.
                    return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureLicenseInfo> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Context, Enabled and PointOfInterest use the Abstract invoke variants, which dispatch
        /// virtually through the Java object; the other members use Nonvirtual calls.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Capture.DataCaptureContext Context {
            [global::Android.Runtime.Register ("getDataCaptureContext", "()Lcom/evsanix/datacapture/core/capture/DataCaptureContext;", "")]
            get {
                const string __id = "getDataCaptureContext.()Lcom/evsanix/datacapture/core/capture/DataCaptureContext;";
                try {
                    var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                    return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Capture.DataCaptureContext> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Each get and each set is its own JNI round trip, so the value always reflects the
        /// current Java state rather than a C# copy.
        /// </summary>
        public unsafe bool Enabled {
            [global::Android.Runtime.Register ("isEnabled", "()Z", "")]
            get {
                const string __id = "isEnabled.()Z";
                try {
                    var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, null);
                    return __rm;
                } finally {
                }
            }
            [global::Android.Runtime.Register ("setEnabled", "(Z)V", "")]
            set {
                const string __id = "setEnabled.(Z)V";
                try {
                    // One stack slot for each Java parameter, in signature order. stackalloc is
                    // allowed here because the property is declared unsafe.
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (value);
                    _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
                } finally {
                }
            }
        }

        /// <summary>
        /// Feedback uses Nonvirtual calls in both directions. Its setter follows the same rule as
        /// the other object setters: a null value becomes a null handle.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Barcode.Feedback.BarcodeCaptureFeedback Feedback {
            [global::Android.Runtime.Register ("getFeedback", "()Lcom/evsanix/datacapture/barcode/feedback/BarcodeCaptureFeedback;", "")]
            get {
                const string __id = "getFeedback.()Lcom/evsanix/datacapture/barcode/feedback/BarcodeCaptureFeedback;";
                try {
                    var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
                    return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Feedback.BarcodeCaptureFeedback> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
            [global::Android.Runtime.Register ("setFeedback", "(Lcom/evsanix/datacapture/barcode/feedback/BarcodeCaptureFeedback;)V", "")]
            set {
                const string __id = "setFeedback.(Lcom/evsanix/datacapture/barcode/feedback/BarcodeCaptureFeedback;)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    // A null feedback reaches Java as a null reference; otherwise the wrapper's
                    // JNI handle is sent.
                    __args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
                    _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
                } finally {
                    // Keeps the managed wrapper, and with it the handle just passed, from being
                    // collected while the Java call is still running.
                    global::System.GC.KeepAlive (value);
                }
            }
        }

        /// <summary>
        /// The setter passes a null point through to Java as a null reference; the C# side does no
        /// checking.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Common.Geometry.PointWithUnit PointOfInterest {
            [global::Android.Runtime.Register ("getPointOfInterest", "()Lcom/evsanix/datacapture/core/common/geometry/PointWithUnit;", "")]
            get {
                const string __id = "getPointOfInterest.()Lcom/evsanix/datacapture/core/common/geometry/PointWithUnit;";
                try {
                    var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                    return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.PointWithUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
            [global::Android.Runtime.Register ("setPointOfInterest", "(Lcom/evsanix/datacapture/core/common/geometry/PointWithUnit;)V", "")]
            set {
                const string __id = "setPointOfInterest.(Lcom/evsanix/datacapture/core/common/geometry/PointWithUnit;)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
                    _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
                } finally {
                    global::System.GC.KeepAlive (value);
                }
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCapture']/method[@name='addListener' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.barcode.capture.BarcodeCaptureListener']]"
        [global::Android.Runtime.Register ("addListener", "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureListener;)V", "")]
        public unsafe void AddListener (global::Evsanix.DataCapture.Barcode.Capture.IBarcodeCaptureListener listener)
        {
            // The cast to Java.Lang.Object means the listener must be a Java-backed object. Any
            // other implementation of the interface makes the cast throw InvalidCastException
            // before Java is called.
            const string __id = "addListener.(Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureListener;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (listener);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCapture']/method[@name='applySettings' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.barcode.capture.BarcodeCaptureSettings']]"
        [global::Android.Runtime.Register ("applySettings", "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureSettings;)V", "")]
        internal unsafe void ApplySettingsInternal (global::Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureSettings settings)
        {
            // One-argument applySettings: applies the settings with no completion callback.
            const string __id = "applySettings.(Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureSettings;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : settings.Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (settings);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCapture']/method[@name='applySettings' and count(parameter)=2 and parameter[1][@type='com.evsanix.datacapture.barcode.capture.BarcodeCaptureSettings'] and parameter[2][@type='java.lang.Runnable']]"
        [global::Android.Runtime.Register ("applySettings", "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureSettings;Ljava/lang/Runnable;)V", "")]
        internal unsafe void ApplySettingsInternal (global::Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureSettings settings, global::Java.Lang.IRunnable whenDone)
        {
            // Two-argument applySettings: Java receives whenDone as a Runnable to invoke as its
            // completion callback. ApplySettingsAsync in the other half of this class uses this
            // overload to know when to finish its task.
            const string __id = "applySettings.(Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureSettings;Ljava/lang/Runnable;)V";
            try {
                // Two slots, filled in Java parameter order: settings first, then the Runnable.
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : settings.Handle);
                __args [1] = new JniArgumentValue ((whenDone == null) ? IntPtr.Zero : ((global::Java.Lang.Object) whenDone).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                // Both wrappers stay alive until the call returns, so neither handle can be
                // released while Java is reading the arguments.
                global::System.GC.KeepAlive (settings);
                global::System.GC.KeepAlive (whenDone);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCapture']/method[@name='createRecommendedCameraSettings' and count(parameter)=0]"
        [global::Android.Runtime.Register ("createRecommendedCameraSettings", "()Lcom/evsanix/datacapture/core/source/CameraSettings;", "")]
        internal static unsafe global::Evsanix.DataCapture.Core.Source.CameraSettings CreateRecommendedCameraSettingsInternal ()
        {
            // Static call with no instance and no arguments, so the args pointer is null. Each
            // call is a fresh JNI round trip and its result is wrapped as CameraSettings.
            const string __id = "createRecommendedCameraSettings.()Lcom/evsanix/datacapture/core/source/CameraSettings;";
            try {
                var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Source.CameraSettings> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCapture']/method[@name='forDataCaptureContext' and count(parameter)=2 and parameter[1][@type='com.evsanix.datacapture.core.capture.DataCaptureContext'] and parameter[2][@type='com.evsanix.datacapture.barcode.capture.BarcodeCaptureSettings']]"
        [global::Android.Runtime.Register ("forDataCaptureContext", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureSettings;)Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;", "")]
        public static unsafe global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture Create (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext context, global::Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureSettings settings)
        {
            // Static factory: Java builds the capture mode from the context and settings, and the
            // returned reference is wrapped through the internal constructor.
            const string __id = "forDataCaptureContext.(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureSettings;)Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : settings.Handle);
                // StaticMethods is used because the Java method is static; no this reference is
                // passed.
                var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                global::System.GC.KeepAlive (context);
                global::System.GC.KeepAlive (settings);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCapture']/method[@name='fromJson' and count(parameter)=2 and parameter[1][@type='com.evsanix.datacapture.core.capture.DataCaptureContext'] and parameter[2][@type='java.lang.String']]"
        [global::Android.Runtime.Register ("fromJson", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;Ljava/lang/String;)Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;", "")]
        internal static unsafe global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture FromJsonInternal (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext, string jsonData)
        {
            // The JSON text is copied into a new Java string before the call. The finally block
            // deletes that local reference whether the call returns or throws, so repeated calls
            // do not fill the JNI local reference table.
            IntPtr native_jsonData = JNIEnv.NewString (jsonData);
            const string __id = "fromJson.(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;Ljava/lang/String;)Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((dataCaptureContext == null) ? IntPtr.Zero : ((global::Java.Lang.Object) dataCaptureContext).Handle);
                __args [1] = new JniArgumentValue (native_jsonData);
                var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_jsonData);
                global::System.GC.KeepAlive (dataCaptureContext);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCapture']/method[@name='removeListener' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.barcode.capture.BarcodeCaptureListener']]"
        [global::Android.Runtime.Register ("removeListener", "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureListener;)V", "")]
        public unsafe void RemoveListener (global::Evsanix.DataCapture.Barcode.Capture.IBarcodeCaptureListener listener)
        {
            // Passes the listener's JNI handle in the same way AddListener does, with the same
            // rule that the listener must be a Java.Lang.Object.
            const string __id = "removeListener.(Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureListener;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (listener);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCapture']/method[@name='updateFromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [global::Android.Runtime.Register ("updateFromJson", "(Ljava/lang/String;)V", "")]
        internal unsafe void UpdateFromJsonInternal (string jsonData)
        {
            // Same string handling as FromJsonInternal, but the call runs against this instance
            // and jsonData is its only argument.
            IntPtr native_jsonData = JNIEnv.NewString (jsonData);
            const string __id = "updateFromJson.(Ljava/lang/String;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_jsonData);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_jsonData);
            }
        }

        /// <summary>
        /// Builds an IBarcodeCaptureListenerImplementor bound to this capture. This is a different
        /// type from the BarcodeCaptureListenerImplementor that the events in the partial class
        /// create.
        /// </summary>
        IBarcodeCaptureListenerImplementor __CreateIBarcodeCaptureListenerImplementor ()
        {
            return new IBarcodeCaptureListenerImplementor (this);
        }
    }
}
