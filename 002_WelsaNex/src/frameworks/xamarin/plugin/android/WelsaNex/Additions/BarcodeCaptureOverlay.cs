/*
 * Exposes a Java barcode capture overlay object to C# by forwarding its members over JNI. Static
 * factories and the JSON loader call static Java methods and wrap the returned reference;
 * properties and JSON or property updates call Java instance methods on this object's handle. One
 * shared JniPeerMembers table, keyed by the registered Java class name, resolves every field and
 * method id. The public FromJson, UpdateFromJson, GetProperty and SetProperty add argument checks,
 * exception wrapping or number conversion, then delegate to internal methods that make the raw JNI
 * call. Each Java string created for a call has its local reference deleted afterwards, and each
 * managed wrapper passed as an argument is kept alive until the call returns.
 */
using System;
using Android.Runtime;
using Com.Evsanix.Datacapture.Barcode.Internal.Module.UI;
using Evsanix.DataCapture.Barcode.Capture;
using Evsanix.DataCapture.Core.UI;
using Evsanix.DataCapture.Core.Additions;
using Evsanix.DataCapture.Core.UI.Overlay;
using Evsanix.DataCapture.Core.UI.Style;
using Evsanix.DataCapture.Core.UI.Viewfinder;
using Java.Interop;
using Java.Lang;

namespace Evsanix.DataCapture.Barcode.UI.Overlay
{
    /// <summary>
    /// Binds this sealed C# type to an existing Java class of the given name; DoNotGenerateAcw
    /// stops the build from emitting a Java callable wrapper, so that Java class must already exist
    /// at runtime.
    /// </summary>
    [Register("com/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlay", DoNotGenerateAcw = true)]
    public sealed class BarcodeCaptureOverlay : Java.Lang.Object, IDataCaptureOverlay
    {
        /// <summary>
        /// Caches field and method lookups for the named Java class; every JNI call in this type
        /// resolves through it, so the class path must match the Java class exactly or lookups fail
        /// at runtime.
        /// </summary>
        private static readonly JniPeerMembers _members =
            new XAPeerMembers("com/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlay", typeof(BarcodeCaptureOverlay));

        /// <summary>
        /// Re-reads the Java static field on every access rather than caching a brush in C#.
        /// </summary>
        public static Brush DefaultBrush => DefaultBrushInternal;
        
        /// <summary>
        /// Passes a null view, which the two-argument Create sends to Java as a zero handle, i.e.
        /// Java null.
        /// </summary>
        public static BarcodeCaptureOverlay Create(BarcodeCapture barcodeCapture)
            => Create(barcodeCapture, null);

        /// <summary>
        /// Any exception from Java or from marshaling is rethrown as ArgumentException with the
        /// same message, and the original is kept as InnerException, so malformed JSON reaches
        /// callers as a bad argument.
        /// </summary>
        public static BarcodeCaptureOverlay FromJson(BarcodeCapture mode, string jsonData)
        {
            try
            {
                return FromJsonInternal(mode, jsonData);
            }
            catch (System.Exception e)
            {
                throw new ArgumentException(e.Message, e);
            }
        }

        /// <summary>
        /// Applies JSON to this existing overlay rather than building a new one; failures surface
        /// exactly as in FromJson, as an ArgumentException wrapping the original.
        /// </summary>
        public void UpdateFromJson(string jsonData)
        {
            try
            {
                UpdateFromJsonInternal(jsonData);
            }
            catch (System.Exception e)
            {
                throw new ArgumentException(e.Message, e);
            }
        }

        /// <summary>
        /// Turns Java Integer and Float results into C# int and float, so a property stored in Java
        /// as Integer 5 comes back as a boxed int 5. Any other Java object is returned as its
        /// wrapper, and a Java null comes back as null because neither type pattern matches it.
        /// </summary>
        public object GetProperty(string name)
        {
            ArgumentValidation.RequireNotNullOrWhiteSpace(name, nameof(name));
            var property = GetPropertyInternal(name);
            // Integer is tested before Float; the two are unrelated Java types, so at most one
            // branch can match.
            if (property is Integer number)
            {
                return number.IntValue();
            }

            if (property is Float floatNumber)
            {
                return floatNumber.FloatValue();
            }

            return property;
        }

        /// <summary>
        /// Only C# int and float are accepted, and each is boxed into the matching Java wrapper
        /// before crossing JNI. Any other type throws ArgumentException: a double 1.5 or a long 5
        /// fails, so callers must pass 1.5f or 5.
        /// </summary>
        public void SetProperty(string name, object value)
        {
            ArgumentValidation.RequireNotNullOrWhiteSpace(name, nameof(name));
            ArgumentValidation.RequireNotNull(value, nameof(value));

            if (value is int intValue)
            {
                SetPropertyInternal(name, new Integer(System.Convert.ToInt32(intValue)));
            }
            else if (value is float floatValue)
            {
                SetPropertyInternal(name, new Float(System.Convert.ToSingle(floatValue)));
            }
            else
            {
                throw new ArgumentException("Incorrect value type", nameof(value));
            }
        }

        /// <summary>
        /// The field id joins the Java field name with its JNI type descriptor, separated by a dot,
        /// as the lookup table expects.
        /// </summary>
        [Register("DEFAULT_BRUSH")]
        internal static Brush DefaultBrushInternal
        {
            get
            {
                const string fieldId = "DEFAULT_BRUSH.Lcom/evsanix/datacapture/core/ui/style/Brush;";
                var fieldValue = _members.StaticFields.GetObjectValue(fieldId);
                // TransferLocalRef hands the local reference to the returned wrapper, so it is not
                // deleted here.
                return Java.Lang.Object.GetObject<Brush>(fieldValue.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Raw JNI class handle for the bound Java class, taken from the shared lookup table.
        /// </summary>
        internal static IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        /// <summary>
        /// Points the inherited Java.Lang.Object machinery at this type's lookup table, so
        /// inherited JNI calls resolve against this Java class.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers => _members;

        /// <summary>
        /// Together with ThresholdType, tells the binding runtime which Java class and managed type
        /// this wrapper stands for when it chooses how to dispatch calls.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override System.Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Wraps an existing Java reference; the binding runtime uses this form when Java returns
        /// an overlay, and transfer says whether the wrapper takes ownership of the reference.
        /// </summary>
        internal BarcodeCaptureOverlay(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Builds a new Java overlay around the given implementation object by calling the Java
        /// constructor with this exact signature.
        /// </summary>
        [Register(".ctor", "(Lcom/evsanix/datacapture/barcode/internal/module/ui/NativeBarcodeCaptureOverlay;)V", "")]
        internal unsafe BarcodeCaptureOverlay(NativeBarcodeCaptureOverlay impl)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "(Lcom/evsanix/datacapture/barcode/internal/module/ui/NativeBarcodeCaptureOverlay;)V";

            // A non-zero Handle means a Java peer is already attached to this instance, so a
            // second Java object must not be created.
            if (Handle != IntPtr.Zero)
            {
                return;
            }

            try
            {
                // Single JNI argument slot on the stack; a null impl is sent as a zero handle,
                // i.e. Java null.
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(impl == null ? IntPtr.Zero : impl.Handle);
                // StartCreateInstance and FinishCreateInstance bracket the Java construction;
                // SetHandle between them binds the new reference to this wrapper and takes over
                // its local reference, so the finishing step runs against this instance.
                var reference = _members.InstanceMethods.StartCreateInstance(signature, GetType(), args);
                SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(signature, this, args);
            }
            finally
            {
                // Only impl's raw handle was passed, so impl is kept reachable until the JNI calls
                // finish; otherwise it could be collected mid-call and its Java reference
                // released.
                GC.KeepAlive(impl);
            }
        }

        public unsafe Brush Brush
        {
            // Each get asks Java for the current brush and wraps it; nothing is cached on the C#
            // side.
            [Register("getBrush", "()Lcom/evsanix/datacapture/core/ui/style/Brush;", "")]
            get
            {
                const string id = "getBrush.()Lcom/evsanix/datacapture/core/ui/style/Brush;";
                var result = _members.InstanceMethods.InvokeAbstractObjectMethod(id, this, null);
                return Java.Lang.Object.GetObject<Brush>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setBrush", "(Lcom/evsanix/datacapture/core/ui/style/Brush;)V", "")]
            set
            {
                const string id = "setBrush.(Lcom/evsanix/datacapture/core/ui/style/Brush;)V";
                try
                {
                    JniArgumentValue* args = stackalloc JniArgumentValue[1];
                    // The cast reaches Handle through Java.Lang.Object; a null brush is sent as
                    // Java null.
                    args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : ((Java.Lang.Object)value).Handle);
                    _members.InstanceMethods.InvokeAbstractVoidMethod(id, this, args);
                }
                finally
                {
                    GC.KeepAlive(value);
                }
            }
        }

        public unsafe bool ShouldShowScanAreaGuides
        {
            [Register("getShouldShowScanAreaGuides", "()Z", "")]
            get
            {
                const string id = "getShouldShowScanAreaGuides.()Z";
                return _members.InstanceMethods.InvokeAbstractBooleanMethod(id, this, null);
            }
            // A bool crosses JNI as Java boolean (Z); there is no wrapper to keep alive, so no
            // try/finally is needed.
            [Register("setShouldShowScanAreaGuides", "(Z)V", "")]
            set
            {
                const string id = "setShouldShowScanAreaGuides.(Z)V";
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeAbstractVoidMethod(id, this, args);
            }
        }

        /// <summary>
        /// No setter is exposed here; a style can be given when the overlay is built through the
        /// three-argument Create.
        /// </summary>
        public unsafe BarcodeCaptureOverlayStyle Style
        {
            [Register("getStyle", "()Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;", "")]
            get
            {
                const string id = "getStyle.()Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;";
                var result = _members.InstanceMethods.InvokeAbstractObjectMethod(id, this, null);
                return Java.Lang.Object.GetObject<BarcodeCaptureOverlayStyle>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe IViewfinder Viewfinder
        {
            // Unlike Brush and Style, Viewfinder uses nonvirtual invocation, calling this Java
            // class's own getter and setter implementations directly.
            [Register("getViewfinder", "()Lcom/evsanix/datacapture/core/ui/viewfinder/Viewfinder;", "")]
            get
            {
                const string id = "getViewfinder.()Lcom/evsanix/datacapture/core/ui/viewfinder/Viewfinder;";
                var result = _members.InstanceMethods.InvokeNonvirtualObjectMethod(id, this, null);
                return Java.Lang.Object.GetObject<IViewfinder>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setViewfinder", "(Lcom/evsanix/datacapture/core/ui/viewfinder/Viewfinder;)V", "")]
            set
            {
                const string id = "setViewfinder.(Lcom/evsanix/datacapture/core/ui/viewfinder/Viewfinder;)V";
                try
                {
                    JniArgumentValue* args = stackalloc JniArgumentValue[1];
                    args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : ((Java.Lang.Object)value).Handle);
                    _members.InstanceMethods.InvokeNonvirtualVoidMethod(id, this, args);
                }
                finally
                {
                    GC.KeepAlive(value);
                }
            }
        }

        /// <summary>
        /// Unlike DefaultBrush, which reads a single static field, this asks Java for the default
        /// brush belonging to a given style; a null style is sent as Java null.
        /// </summary>
        [Register("defaultBrush", "(Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;)Lcom/evsanix/datacapture/core/ui/style/Brush;", "")]
        public static unsafe Brush DefaultBrushForStyle(BarcodeCaptureOverlayStyle style)
        {
            const string id = "defaultBrush.(Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;)Lcom/evsanix/datacapture/core/ui/style/Brush;";
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(style == null ? IntPtr.Zero : ((Java.Lang.Object)style).Handle);
                var result = _members.StaticMethods.InvokeObjectMethod(id, args);
                return Java.Lang.Object.GetObject<Brush>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                GC.KeepAlive(style);
            }
        }

        [Register("fromJson", "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;Ljava/lang/String;)Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlay;", "")]
        internal static unsafe BarcodeCaptureOverlay FromJsonInternal(BarcodeCapture mode, string jsonData)
        {
            const string id = "fromJson.(Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;Ljava/lang/String;)Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlay;";
            // JNI local references are a limited resource, so the Java string made here is deleted
            // in finally even when the Java call throws.
            IntPtr nativeJsonData = JNIEnv.NewString(jsonData);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                // The mode is passed by handle and kept alive until the call returns; a null mode
                // is sent as Java null.
                args[0] = new JniArgumentValue(mode == null ? IntPtr.Zero : mode.Handle);
                args[1] = new JniArgumentValue(nativeJsonData);
                var result = _members.StaticMethods.InvokeObjectMethod(id, args);
                return Java.Lang.Object.GetObject<BarcodeCaptureOverlay>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeJsonData);
                GC.KeepAlive(mode);
            }
        }

        /// <summary>
        /// Returns the raw Java object for a property name; GetProperty is the public path that
        /// validates the name and unboxes Integer and Float.
        /// </summary>
        [Register("getProperty", "(Ljava/lang/String;)Ljava/lang/Object;", "")]
        internal unsafe Java.Lang.Object GetPropertyInternal(string name)
        {
            const string id = "getProperty.(Ljava/lang/String;)Ljava/lang/Object;";
            IntPtr nativeName = JNIEnv.NewString(name);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(nativeName);
                var result = _members.InstanceMethods.InvokeNonvirtualObjectMethod(id, this, args);
                return Java.Lang.Object.GetObject<Java.Lang.Object>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeName);
            }
        }

        /// <summary>
        /// Calls the static Java factory with the mode and an optional view; null arguments become
        /// Java null handles, and both wrappers are kept alive until the call returns.
        /// </summary>
        [Register("newInstance", "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;Lcom/evsanix/datacapture/core/ui/DataCaptureView;)Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlay;", "")]
        public static unsafe BarcodeCaptureOverlay Create(BarcodeCapture barcodeCapture, DataCaptureView view)
        {
            const string id = "newInstance.(Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;Lcom/evsanix/datacapture/core/ui/DataCaptureView;)Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlay;";
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(barcodeCapture == null ? IntPtr.Zero : barcodeCapture.Handle);
                args[1] = new JniArgumentValue(view == null ? IntPtr.Zero : ((Java.Lang.Object)view).Handle);
                var result = _members.StaticMethods.InvokeObjectMethod(id, args);
                return Java.Lang.Object.GetObject<BarcodeCaptureOverlay>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                GC.KeepAlive(barcodeCapture);
                GC.KeepAlive(view);
            }
        }

        /// <summary>
        /// Same factory with a third style argument; a null style is sent as Java null like the
        /// other two arguments.
        /// </summary>
        [Register("newInstance", "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;Lcom/evsanix/datacapture/core/ui/DataCaptureView;Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;)Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlay;", "")]
        public static unsafe BarcodeCaptureOverlay Create(BarcodeCapture barcodeCapture, DataCaptureView view, BarcodeCaptureOverlayStyle style)
        {
            const string id = "newInstance.(Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;Lcom/evsanix/datacapture/core/ui/DataCaptureView;Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;)Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlay;";
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[3];
                args[0] = new JniArgumentValue(barcodeCapture == null ? IntPtr.Zero : barcodeCapture.Handle);
                args[1] = new JniArgumentValue(view == null ? IntPtr.Zero : ((Java.Lang.Object)view).Handle);
                args[2] = new JniArgumentValue(style == null ? IntPtr.Zero : ((Java.Lang.Object)style).Handle);
                var result = _members.StaticMethods.InvokeObjectMethod(id, args);
                return Java.Lang.Object.GetObject<BarcodeCaptureOverlay>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                GC.KeepAlive(barcodeCapture);
                GC.KeepAlive(view);
                GC.KeepAlive(style);
            }
        }

        /// <summary>
        /// Receives the already-boxed Integer or Float built by SetProperty; value is kept alive
        /// because only its handle crosses JNI, and the name string's local reference is deleted in
        /// finally.
        /// </summary>
        [Register("setProperty", "(Ljava/lang/String;Ljava/lang/Object;)V", "")]
        internal unsafe void SetPropertyInternal(string name, Java.Lang.Object value)
        {
            const string id = "setProperty.(Ljava/lang/String;Ljava/lang/Object;)V";
            IntPtr nativeName = JNIEnv.NewString(name);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(nativeName);
                args[1] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(id, this, args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeName);
                GC.KeepAlive(value);
            }
        }

        /// <summary>
        /// Calls the Java instance method with a temporary Java string and frees that string's
        /// local reference whether or not Java throws; UpdateFromJson wraps any failure as
        /// ArgumentException.
        /// </summary>
        [Register("updateFromJson", "(Ljava/lang/String;)V", "")]
        internal unsafe void UpdateFromJsonInternal(string jsonData)
        {
            const string id = "updateFromJson.(Ljava/lang/String;)V";
            IntPtr nativeJsonData = JNIEnv.NewString(jsonData);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(nativeJsonData);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(id, this, args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeJsonData);
            }
        }
    }
}
