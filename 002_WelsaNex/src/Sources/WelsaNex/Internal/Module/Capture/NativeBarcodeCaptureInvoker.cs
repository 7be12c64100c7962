/*
 * Gives managed code a concrete wrapper for Java objects typed as the abstract
 * NativeBarcodeCapture, so each member call goes straight to the Java implementation. Each member
 * names its Java method with a "name.(signature)" id and calls it through the InvokeAbstract*
 * helpers of _members. Any returned local reference is wrapped with TransferLocalRef. Object
 * arguments are sent as their JNI handles, with null sent as a zero handle, and GC.KeepAlive keeps
 * them reachable until the call returns. AddListenerAsync and RemoveListenerAsync pass
 * NativeBarcodeCaptureListener peers to Java, which can then call back into that listener's n_
 * methods.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture {

  [global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture", DoNotGenerateAcw=true)]
  internal class NativeBarcodeCaptureInvoker : NativeBarcodeCapture {
    /// <summary>
    /// Member cache bound to the Java class NativeBarcodeCapture but tied to this invoker type, so
    /// method ids are resolved on the Java class itself.
    /// </summary>
    static readonly JniPeerMembers _members =new XAPeerMembers ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture", typeof (NativeBarcodeCaptureInvoker));

    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    [EditorBrowsable (EditorBrowsableState.Never)]
    public override global::Java.Interop.JniPeerMembers JniPeerMembers {
      get { return _members; }
    }

    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    [EditorBrowsable (EditorBrowsableState.Never)]
    protected override global::System.Type ThresholdType {
      get { return _members.ManagedPeerType; }
    }

    /// <summary>
    /// Only wraps an existing Java object handed over by the runtime; transfer decides whether the
    /// wrapper owns that reference.
    /// </summary>
    public NativeBarcodeCaptureInvoker (IntPtr handle, JniHandleOwnership transfer) : 
        base (handle, transfer)
    {}

    public override unsafe NativeBarcodeCaptureLicenseInfo BarcodeCaptureLicenseInfo {
      [Register ("getBarcodeCaptureLicenseInfo", "()Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureLicenseInfo;", "GetGetBarcodeCaptureLicenseInfoHandler")]
      get {
        const string __id = "getBarcodeCaptureLicenseInfo.()Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureLicenseInfo;";
        // InvokeAbstractObjectMethod dispatches virtually, so the Java object's own implementation
        // runs; the result comes back as a local reference.
        var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
        // TransferLocalRef hands the local reference to the wrapper, which takes over releasing
        // it.
        return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureLicenseInfo> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
      }
    }

    public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext Context {
      [global::Android.Runtime.Register ("getContext", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;", "GetGetContextHandler")]
      get {
        const string __id = "getContext.()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;";
        var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
        return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
      }
    }

    public override unsafe bool Enabled {
      [global::Android.Runtime.Register ("isEnabled", "()Z", "GetIsEnabledHandler")]
      get {
        const string __id = "isEnabled.()Z";
        // Boolean results come back as a plain value, so there is no wrapping step.
        var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, null);
        return __rm;
      }
      [global::Android.Runtime.Register ("setEnabled", "(Z)V", "GetSetEnabled_ZHandler")]
      set {
        const string __id = "setEnabled.(Z)V";
        // A one-slot argument array on the stack that lives only for this call; stackalloc is why
        // the member is unsafe.
        JniArgumentValue* __args = stackalloc JniArgumentValue [1];
        __args [0] = new JniArgumentValue (value);
        _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
      }
    }

    public override unsafe global::Evsanix.DataCapture.Core.Common.Geometry.PointWithUnit PointOfInterest {
      [global::Android.Runtime.Register ("getPointOfInterest", "()Lcom/evsanix/datacapture/core/common/geometry/PointWithUnit;", "GetGetPointOfInterestHandler")]
      get {
        const string __id = "getPointOfInterest.()Lcom/evsanix/datacapture/core/common/geometry/PointWithUnit;";
        var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
        return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.PointWithUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
      }
      [global::Android.Runtime.Register ("setPointOfInterest", "(Lcom/evsanix/datacapture/core/common/geometry/PointWithUnit;)V", "GetSetPointOfInterest_Lcom_evsanix_datacapture_core_common_geometry_PointWithUnit_Handler")]
      set {
        const string __id = "setPointOfInterest.(Lcom/evsanix/datacapture/core/common/geometry/PointWithUnit;)V";
        try {
          JniArgumentValue* __args = stackalloc JniArgumentValue [1];
          // A null point is sent to Java as a zero handle, which Java sees as null.
          __args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
          _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
        } finally {
          // Keeps value reachable until the JNI call has returned, so its handle is not freed
          // while Java still uses it.
          GC.KeepAlive (value);
        }
      }
    }

    public override unsafe NativeBarcodeCaptureSession Session {
      [global::Android.Runtime.Register ("getSession", "()Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSession;", "GetGetSessionHandler")]
      get {
        const string __id = "getSession.()Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSession;";
        var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
        return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureSession> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
      }
    }


    [global::Android.Runtime.Register ("addListenerAsync", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureListener;)V", "GetAddListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_Handler")]
    public override unsafe void AddListenerAsync (global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureListener p0)
    {
      const string __id = "addListenerAsync.(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureListener;)V";
      try {
        JniArgumentValue* __args = stackalloc JniArgumentValue [1];
        // The cast reads Handle from the Java.Lang.Object peer; a null listener goes to Java as a
        // zero handle.
        __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
        _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
      } finally {
        GC.KeepAlive (p0);
      }
    }

    /// <summary>
    /// Sends the settings peer to Java and returns the NativeWrappedFuture object Java hands back,
    /// wrapped like the other object results.
    /// </summary>
    [global::Android.Runtime.Register ("applySettingsWrapped", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSettings;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;", "GetApplySettingsWrapped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSettings_Handler")]
    public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture ApplySettingsWrapped (global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureSettings p0)
    {
      const string __id = "applySettingsWrapped.(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSettings;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;";
      try {
        JniArgumentValue* __args = stackalloc JniArgumentValue [1];
        __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
        // Unlike the void members, this call yields a local reference that is wrapped before the
        // finally block runs.
        var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
        return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
      } finally {
        GC.KeepAlive (p0);
      }
    }

    [global::Android.Runtime.Register ("asDataCaptureMode", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;", "GetAsDataCaptureModeHandler")]
    public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode AsDataCaptureMode ()
    {
      const string __id = "asDataCaptureMode.()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;";
      // Asks Java for the NativeDataCaptureMode of this capture object and wraps the local
      // reference it returns.
      var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
      return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
    }

    [global::Android.Runtime.Register ("removeListenerAsync", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureListener;)V", "GetRemoveListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_Handler")]
    public override unsafe void RemoveListenerAsync (global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureListener p0)
    {
      const string __id = "removeListenerAsync.(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureListener;)V";
      try {
        JniArgumentValue* __args = stackalloc JniArgumentValue [1];
        __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
        _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
      } finally {
        GC.KeepAlive (p0);
      }
    }

    [global::Android.Runtime.Register ("setSuccessFeedback", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeFeedback;)V", "GetSetSuccessFeedback_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeFeedback_Handler")]
    public override unsafe void SetSuccessFeedback (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeFeedback p0)
    {
      const string __id = "setSuccessFeedback.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeFeedback;)V";
      try {
        JniArgumentValue* __args = stackalloc JniArgumentValue [1];
        // Null feedback is sent to Java as a zero handle.
        __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
        _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
      } finally {
        GC.KeepAlive (p0);
      }
    }

  }
}
