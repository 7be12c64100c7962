/*
 * Binds the abstract Java type NativeBarcodeCaptureLicenseInfo so managed code can subclass it and
 * supply a licensed-symbology set to Java. A managed subclass gets its Java instance through the
 * parameterless constructor. When Java later calls getLicensedSymbologies, the connector named in
 * Register hands out a cached delegate to n_GetLicensedSymbologies. That method finds the managed
 * peer and returns the override's HashSet as a local JNI reference. Existing Java objects are
 * wrapped through the handle-taking constructor instead.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture {
  [Register("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureLicenseInfo", DoNotGenerateAcw=true)]
  public abstract class NativeBarcodeCaptureLicenseInfo: Java.Lang.Object {
    /// <summary>
    /// Caches the JNI class reference and method lookups for this Java class; class_ref,
    /// JniPeerMembers, ThresholdClass and the constructor all go through it.
    /// </summary>
    static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureLicenseInfo", typeof (NativeBarcodeCaptureLicenseInfo));

    static Delegate cb_getLicensedSymbologies;

    internal static IntPtr class_ref {
      get { return _members.JniPeerType.PeerReference.Handle; }
    }

    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    [EditorBrowsable (EditorBrowsableState.Never)]
    public override global::Java.Interop.JniPeerMembers JniPeerMembers {
      get { return _members; }
    }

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

    protected NativeBarcodeCaptureLicenseInfo (IntPtr javaReference, JniHandleOwnership transfer) :
        base (javaReference, transfer)
    {}

    [Register (".ctor", "()V", "")]
    public unsafe NativeBarcodeCaptureLicenseInfo () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
    {
      const string __id = "()V";
      // A nonzero handle means this peer is already bound to a Java object, so no second one is
      // created.
      if (Handle != IntPtr.Zero)
        return;
      // GetType() is passed so a managed subclass gets a Java instance of its own Java type rather
      // than of this abstract class.
      var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
      // The handle is set before FinishCreateInstance runs the Java constructor, so calls made
      // back into this peer during construction can resolve to it.
      SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
      _members.InstanceMethods.FinishCreateInstance (__id, this, null);
    }

    public abstract Java.Util.HashSet LicensedSymbologies {
      [Register("getLicensedSymbologies", "()Ljava/util/HashSet;", "GetGetLicensedSymbologiesHandler")]
      get;
    }

    static Delegate GetGetLicensedSymbologiesHandler ()
    {
      // The delegate is built on first request and kept in cb_getLicensedSymbologies, so later
      // requests return the same instance.
      if (cb_getLicensedSymbologies == null)
        cb_getLicensedSymbologies = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetLicensedSymbologies));
      return cb_getLicensedSymbologies;
    }

    static IntPtr n_GetLicensedSymbologies (IntPtr jnienv, IntPtr native__this)
    {
      // DoNotTransfer because the receiver reference belongs to the calling JNI frame, so the
      // wrapper must not release it.
      var __this = global::Java.Lang.Object.GetObject<NativeBarcodeCaptureLicenseInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
      // Dispatches to the subclass override and converts its result into a local reference that
      // Java receives as the method's return value.
      return JNIEnv.ToLocalJniHandle (__this.LicensedSymbologies);
    }
  }
}
