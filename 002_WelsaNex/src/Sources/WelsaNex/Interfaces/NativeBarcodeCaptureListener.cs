/*
 * Binds the abstract Java listener NativeBarcodeCaptureListener so managed subclasses can receive
 * barcode capture events from Java. A subclass overrides the four abstract callbacks, and its
 * instance is handed to Java, for example through NativeBarcodeCapture.AddListenerAsync. Java then
 * invokes onObservationStarted, onObservationStopped, onScan and onSessionUpdated on it. For each
 * callback, the Register attribute names a connector that returns a cached delegate to a static n_
 * method, which turns the raw JNI handles into managed wrappers and calls the override. Besides
 * _members, the shared state is the four delegate fields, each filled lazily by its connector.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;
using Com.Evsanix.Datacapture.Core.Internal.Sdk.Data;

namespace Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture {

  [Register("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureListener", DoNotGenerateAcw=true)]
  public abstract class NativeBarcodeCaptureListener: Java.Lang.Object {
    /// <summary>
    /// Holds the JNI class reference and method lookup cache for this Java class; class_ref, the
    /// threshold properties, JniPeerMembers and the constructor all read through it.
    /// </summary>
    static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureListener", typeof (NativeBarcodeCaptureListener));

    /// <summary>
    /// One cached delegate per callback, each filled by its connector on first request and returned
    /// unchanged afterwards.
    /// </summary>
    static Delegate cb_onObservationStarted_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_;
    static Delegate cb_onObservationStopped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_;
    static Delegate cb_onScan_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_;
    static Delegate cb_onSessionUpdated_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_;

    internal static IntPtr class_ref {
      get { return _members.JniPeerType.PeerReference.Handle; }
    }

    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    [EditorBrowsable (EditorBrowsableState.Never)]
    public override global::Java.Interop.JniPeerMembers JniPeerMembers {
      get { return _members; }
    }

    /// <summary>
    /// ThresholdClass and ThresholdType tell Java.Lang.Object which Java class and managed type
    /// this binding stands for, so it can tell the binding type apart from a managed subclass of
    /// it.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    [EditorBrowsable (EditorBrowsableState.Never)]
    protected override IntPtr ThresholdClass {
      get { return _members.JniPeerType.PeerReference.Handle; }
    }

    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    [EditorBrowsable (EditorBrowsableState.Never)]
    protected override global::System.Type ThresholdType {
      get { return _members.ManagedPeerType; }
    }

    /// <summary>
    /// Wraps a Java object that already exists; transfer decides whether this wrapper takes over
    /// the given reference.
    /// </summary>
    protected NativeBarcodeCaptureListener (IntPtr javaReference, JniHandleOwnership transfer) :
        base (javaReference, transfer)
    {}

    [Register (".ctor", "()V", "")]
    public unsafe NativeBarcodeCaptureListener () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
    {
      const string __id = "()V";
      // A nonzero handle means this peer is already bound to a Java object, so no second one is
      // created.
      if (Handle != IntPtr.Zero)
        return;
      // Passing GetType() makes a managed subclass get a Java instance of its own Java type, which
      // is what lets Java call the overrides below.
      var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
      // TransferLocalRef lets the wrapper take over the new local reference. The handle must be in
      // place before FinishCreateInstance runs the Java constructor, so calls back into this peer
      // during construction resolve to it.
      SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
      _members.InstanceMethods.FinishCreateInstance (__id, this, null);
    }

    /// <summary>
    /// Called from Java with the capture object whose observation began; the connector named in
    /// Register links the Java method to this override.
    /// </summary>
    [Register("onObservationStarted", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture;)V", "GetOnObservationStarted_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Handler")]
    public abstract void OnObservationStarted(NativeBarcodeCapture p0);

    [Register("onObservationStopped", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture;)V", "GetOnObservationStopped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Handler")]
    public abstract void OnObservationStopped(NativeBarcodeCapture p0);

    /// <summary>
    /// Called from Java with the capture object, its session and the frame data; onSessionUpdated
    /// below takes the same three arguments in the same order.
    /// </summary>
    [Register("onScan", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture;Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSession;Lcom/evsanix/datacapture/core/internal/sdk/data/NativeFrameData;)V", "GetOnScan_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_Handler")]
    public abstract void OnScan(NativeBarcodeCapture p0, NativeBarcodeCaptureSession p1, NativeFrameData p2);

    [Register("onSessionUpdated", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture;Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSession;Lcom/evsanix/datacapture/core/internal/sdk/data/NativeFrameData;)V", "GetOnSessionUpdated_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_Handler")]
    public abstract void OnSessionUpdated(NativeBarcodeCapture p0, NativeBarcodeCaptureSession p1, NativeFrameData p2);

    /// <summary>
    /// Connector for onObservationStarted: the runtime asks for it when wiring the Java method to a
    /// managed subclass and registers the returned delegate.
    /// </summary>
    static Delegate GetOnObservationStarted_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Handler ()
    {
      // JNINativeWrapper.CreateDelegate wraps the marshal method so a managed exception is handled
      // at the JNI boundary instead of unwinding into Java frames.
      if (cb_onObservationStarted_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_ == null)
        cb_onObservationStarted_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_OnObservationStarted_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_));
      return cb_onObservationStarted_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_;
    }

    /// <summary>
    /// Entry point that Java reaches. jnienv and native__this are the JNI environment and the
    /// receiving object, and native_p0 is the capture argument as a raw reference.
    /// </summary>
    static void n_OnObservationStarted_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      // DoNotTransfer because these references belong to the calling JNI frame, so the wrappers
      // must not release them.
      var __this = global::Java.Lang.Object.GetObject<NativeBarcodeCaptureListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      var p0 = global::Java.Lang.Object.GetObject<NativeBarcodeCapture> (native_p0, JniHandleOwnership.DoNotTransfer);
      // Virtual call, so the managed subclass's override handles the event.
      __this.OnObservationStarted (p0);
    }

    static Delegate GetOnObservationStopped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Handler ()
    {
      // Built once and reused; the delegate type takes one object reference after the environment
      // and receiver, matching n_OnObservationStopped.
      if (cb_onObservationStopped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_ == null)
        cb_onObservationStopped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_OnObservationStopped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_));
      return cb_onObservationStopped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_;
    }

    static void n_OnObservationStopped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
    {
      var __this = global::Java.Lang.Object.GetObject<NativeBarcodeCaptureListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      var p0 = global::Java.Lang.Object.GetObject<NativeBarcodeCapture> (native_p0, JniHandleOwnership.DoNotTransfer);
      // Same flow as n_OnObservationStarted, ending in the OnObservationStopped override.
      __this.OnObservationStopped (p0);
    }

    static Delegate GetOnScan_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_Handler ()
    {
      // The delegate type here takes three object references after the environment and receiver,
      // matching the three-argument n_OnScan.
      if (cb_onScan_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ == null)
        cb_onScan_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLLL_V (n_OnScan_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_));
      return cb_onScan_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_;
    }

    /// <summary>
    /// Each of the three handles is wrapped on its own. The session and frame wrappers come from
    /// the references Java passed for this one call.
    /// </summary>
    static void n_OnScan_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
    {
      var __this = global::Java.Lang.Object.GetObject<NativeBarcodeCaptureListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      var p0 = global::Java.Lang.Object.GetObject<NativeBarcodeCapture> (native_p0, JniHandleOwnership.DoNotTransfer);
      var p1 = global::Java.Lang.Object.GetObject<NativeBarcodeCaptureSession> (native_p1, JniHandleOwnership.DoNotTransfer);
      var p2 = global::Java.Lang.Object.GetObject<NativeFrameData> (native_p2, JniHandleOwnership.DoNotTransfer);
      // The override runs on the thread Java called from, and the Java caller does not continue
      // until it returns.
      __this.OnScan (p0, p1, p2);
    }

    static Delegate GetOnSessionUpdated_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_Handler ()
    {
      // Cached the same way as the onScan delegate and built with the same three-reference
      // delegate type.
      if (cb_onSessionUpdated_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ == null)
        cb_onSessionUpdated_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLLL_V (n_OnSessionUpdated_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_));
      return cb_onSessionUpdated_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_;
    }

    static void n_OnSessionUpdated_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCapture_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSession_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
    {
      // Mirrors n_OnScan argument for argument but forwards to OnSessionUpdated.
      var __this = global::Java.Lang.Object.GetObject<NativeBarcodeCaptureListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      var p0 = global::Java.Lang.Object.GetObject<NativeBarcodeCapture> (native_p0, JniHandleOwnership.DoNotTransfer);
      var p1 = global::Java.Lang.Object.GetObject<NativeBarcodeCaptureSession> (native_p1, JniHandleOwnership.DoNotTransfer);
      var p2 = global::Java.Lang.Object.GetObject<NativeFrameData> (native_p2, JniHandleOwnership.DoNotTransfer);
      __this.OnSessionUpdated (p0, p1, p2);
    }
  }
}
