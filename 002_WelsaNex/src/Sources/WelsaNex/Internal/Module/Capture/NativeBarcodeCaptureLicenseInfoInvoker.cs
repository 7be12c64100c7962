/*
 * Wraps Java objects typed as the abstract NativeBarcodeCaptureLicenseInfo so that reading
 * LicensedSymbologies calls Java's getLicensedSymbologies directly. GetObject, as used by
 * NativeBarcodeCaptureInvoker.BarcodeCaptureLicenseInfo, can yield this wrapper for such objects.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture {

  [global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureLicenseInfo", DoNotGenerateAcw=true)]
  internal class NativeBarcodeCaptureLicenseInfoInvoker : NativeBarcodeCaptureLicenseInfo {
    static readonly JniPeerMembers _members =new XAPeerMembers ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureLicenseInfo", typeof (NativeBarcodeCaptureLicenseInfoInvoker));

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
    /// Wraps an existing Java object; transfer decides whether the wrapper owns the given
    /// reference.
    /// </summary>
    public NativeBarcodeCaptureLicenseInfoInvoker (IntPtr handle, JniHandleOwnership transfer) : 
        base (handle, transfer)
    {}

    public override unsafe global::Java.Util.HashSet LicensedSymbologies {
      [global::Android.Runtime.Register ("getLicensedSymbologies", "()Ljava/util/HashSet;", "GetGetLicensedSymbologiesHandler")]
      get {
        const string __id = "getLicensedSymbologies.()Ljava/util/HashSet;";
        // Virtual Java call; the returned HashSet local reference is handed to the wrapper with
        // TransferLocalRef, which takes over releasing it.
        var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
        return global::Java.Lang.Object.GetObject<global::Java.Util.HashSet> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
      }
    }
  }
}
