/*
 * Exposes a Java overlay class to .NET in both directions: managed code calls into Java, and Java
 * calls back into managed overrides. Static factories and default-brush lookups call Java static
 * methods through the shared _members table. Each abstract member names a connector; a static
 * Get…Handler builds a delegate around an n_ callback once, caches it, and Java calls through it.
 * The callback finds the managed peer for the incoming handle and forwards to the property or
 * method. The invoker subclass does the reverse, running each abstract member through JNI on the
 * Java object, and passes a null object argument as a zero handle.
 */
using System;
using Android.Runtime;
using Java.Interop;


namespace Com.Evsanix.Datacapture.Barcode.Internal.Module.UI
{

	/// <summary>
	/// The Java class name in this attribute must match the string given to XAPeerMembers below,
	/// because lookups of static and instance methods resolve against that class.
	/// </summary>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/internal/module/ui/NativeBarcodeCaptureOverlay", DoNotGenerateAcw=true)]
	public abstract class NativeBarcodeCaptureOverlay : global::Java.Lang.Object {

		/// <summary>
		/// Cached connector delegate for the getter; it stays null until its handler is first asked
		/// for, then it is reused for every later call.
		/// </summary>
		static Delegate? cb_getBrushForRecognizedBarcodes;

		static Delegate? cb_setBrushForRecognizedBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_;
/// <summary>
/// Connector for getBrushForRecognizedBarcodes. The Register attribute on the property refers to it
/// by this exact method name, so renaming it breaks the binding of Java calls to managed overrides.
/// </summary>
static Delegate? GetGetBrushForRecognizedBarcodesHandler ()
		{
			if (cb_getBrushForRecognizedBarcodes == null)
				cb_getBrushForRecognizedBarcodes = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetBrushForRecognizedBarcodes);
			return cb_getBrushForRecognizedBarcodes;
		}

		/// <summary>
		/// Java calls this when it invokes the getter on an object whose managed class overrides
		/// the property. DoNotTransfer leaves the incoming handle with Java, which still owns it.
		/// The brush is returned as a new local reference that the Java side receives.
		/// </summary>
		static nint n_GetBrushForRecognizedBarcodes (nint jnienv, nint native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.BrushForRecognizedBarcodes);
		}
/// <summary>
/// Connector for the setter; the (_JniMarshal_PPL_V) cast fixes the native shape as env, this and
/// one object argument with no return value.
/// </summary>
static Delegate? GetSetBrushForRecognizedBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_Handler ()
		{
			if (cb_setBrushForRecognizedBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_ == null)
				cb_setBrushForRecognizedBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetBrushForRecognizedBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_);
			return cb_setBrushForRecognizedBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_;
		}

		/// <summary>
		/// Turns both raw handles into managed wrappers without taking ownership of either, then
		/// assigns through the property so the override's setter runs.
		/// </summary>
		static void n_SetBrushForRecognizedBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_ (nint jnienv, nint native__this, nint native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.BrushForRecognizedBarcodes = p0;
		}

		/// <summary>
		/// The Z in the field and handler names is the JNI signature letter for a Java boolean.
		/// </summary>
		static Delegate? cb_getShouldShowScanAreaGuides;

		static Delegate? cb_setShouldShowScanAreaGuides_Z;
static Delegate? GetGetShouldShowScanAreaGuidesHandler ()
		{
			if (cb_getShouldShowScanAreaGuides == null)
				cb_getShouldShowScanAreaGuides = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_GetShouldShowScanAreaGuides);
			return cb_getShouldShowScanAreaGuides;
		}

		/// <summary>
		/// A boolean crosses JNI as a value, so it is returned directly, without the handle
		/// conversion the object-valued getters need.
		/// </summary>
		static bool n_GetShouldShowScanAreaGuides (nint jnienv, nint native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.ShouldShowScanAreaGuides;
		}
static Delegate? GetSetShouldShowScanAreaGuides_ZHandler ()
		{
			if (cb_setShouldShowScanAreaGuides_Z == null)
				cb_setShouldShowScanAreaGuides_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetShouldShowScanAreaGuides_Z);
			return cb_setShouldShowScanAreaGuides_Z;
		}

		/// <summary>
		/// The boolean argument arrives already as a value, so only the peer for this needs to be
		/// looked up before the setter override runs.
		/// </summary>
		static void n_SetShouldShowScanAreaGuides_Z (nint jnienv, nint native__this, bool p0)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.ShouldShowScanAreaGuides = p0;
		}

		/// <summary>
		/// Style has only a getter here, so this property has one cached delegate and one
		/// connector, with no setter pair.
		/// </summary>
		static Delegate? cb_getStyle;
static Delegate? GetGetStyleHandler ()
		{
			if (cb_getStyle == null)
				cb_getStyle = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetStyle);
			return cb_getStyle;
		}

		/// <summary>
		/// Returns the override's style as a fresh local reference for the Java caller.
		/// </summary>
		static nint n_GetStyle (nint jnienv, nint native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.Style);
		}

		static Delegate? cb_getViewfinder;

		static Delegate? cb_setViewfinder_Lcom_evsanix_datacapture_core_internal_sdk_ui_viewfinder_NativeViewfinder_;
static Delegate? GetGetViewfinderHandler ()
		{
			if (cb_getViewfinder == null)
				cb_getViewfinder = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetViewfinder);
			return cb_getViewfinder;
		}

		/// <summary>
		/// Same pattern as the brush getter: look up the managed peer without owning its handle,
		/// read the override, and return a new local reference.
		/// </summary>
		static nint n_GetViewfinder (nint jnienv, nint native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.Viewfinder);
		}
static Delegate? GetSetViewfinder_Lcom_evsanix_datacapture_core_internal_sdk_ui_viewfinder_NativeViewfinder_Handler ()
		{
			if (cb_setViewfinder_Lcom_evsanix_datacapture_core_internal_sdk_ui_viewfinder_NativeViewfinder_ == null)
				cb_setViewfinder_Lcom_evsanix_datacapture_core_internal_sdk_ui_viewfinder_NativeViewfinder_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetViewfinder_Lcom_evsanix_datacapture_core_internal_sdk_ui_viewfinder_NativeViewfinder_);
			return cb_setViewfinder_Lcom_evsanix_datacapture_core_internal_sdk_ui_viewfinder_NativeViewfinder_;
		}

		/// <summary>
		/// Converts the incoming viewfinder handle to its managed wrapper and assigns it through
		/// the abstract property's setter.
		/// </summary>
		static void n_SetViewfinder_Lcom_evsanix_datacapture_core_internal_sdk_ui_viewfinder_NativeViewfinder_ (nint jnienv, nint native__this, nint native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder.NativeViewfinder> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.Viewfinder = p0;
		}

		/// <summary>
		/// Unlike the properties, AsDataCaptureOverlay is a method, but its connector is cached and
		/// built the same way.
		/// </summary>
		static Delegate? cb_asDataCaptureOverlay;
static Delegate? GetAsDataCaptureOverlayHandler ()
		{
			if (cb_asDataCaptureOverlay == null)
				cb_asDataCaptureOverlay = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_AsDataCaptureOverlay);
			return cb_asDataCaptureOverlay;
		}

		/// <summary>
		/// Calls the managed override and hands its result back to Java as a new local reference.
		/// </summary>
		static nint n_AsDataCaptureOverlay (nint jnienv, nint native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.AsDataCaptureOverlay ());
		}

		/// <summary>
		/// The localized-only brush is bound as a plain set method taking one brush, not as a
		/// property, so it has only this one connector.
		/// </summary>
		static Delegate? cb_setBrushForLocalizedOnlyBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_;
static Delegate? GetSetBrushForLocalizedOnlyBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_Handler ()
		{
			if (cb_setBrushForLocalizedOnlyBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_ == null)
				cb_setBrushForLocalizedOnlyBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetBrushForLocalizedOnlyBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_);
			return cb_setBrushForLocalizedOnlyBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_;
		}

		/// <summary>
		/// Converts the argument and forwards it to SetBrushForLocalizedOnlyBarcodes on the managed
		/// peer.
		/// </summary>
		static void n_SetBrushForLocalizedOnlyBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_ (nint jnienv, nint native__this, nint native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.SetBrushForLocalizedOnlyBarcodes (p0);
		}

		/// <summary>
		/// Shared member table for the abstract class, keyed by the Java class name and this
		/// managed type; the constructor and every static call below look up and invoke methods
		/// through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/internal/module/ui/NativeBarcodeCaptureOverlay", typeof (NativeBarcodeCaptureOverlay));
		/// <summary>
		/// Raw JNI handle of the Java class, read from the peer type held in _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base Java.Lang.Object this class's member table, so calls through the base
		/// resolve against this Java class and not a parent's.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Java class handle the base type uses together with ThresholdType when deciding how to
		/// dispatch calls for instances of this class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed type paired with ThresholdClass; both come from the same _members entry so they
		/// stay consistent.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer says whether this wrapper takes over
		/// the given reference or leaves it with the caller.
		/// </summary>
		protected NativeBarcodeCaptureOverlay (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Creates a new Java object and attaches it to this managed instance. The base call starts
		/// with a zero handle. If Handle is already non-zero when this body runs, a Java object is
		/// already attached, so the method returns and does not create a second one.
		/// </summary>
		[Register (".ctor", "()V", "")]
		public unsafe NativeBarcodeCaptureOverlay () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// GetType() rather than this class is passed so a managed subclass creates the
			// matching Java type; the handle must be set before FinishCreateInstance runs the Java
			// constructor on this.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// TransferLocalRef gives this instance ownership of the local reference returned by
			// StartCreateInstance.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Builds an overlay for a capture mode with a given style by calling the Java static
		/// create. Arguments go in a two-slot stack array in signature order. A null argument is
		/// sent as a zero handle.
		/// </summary>
		[Register ("create", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture;Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;)Lcom/evsanix/datacapture/barcode/internal/module/ui/NativeBarcodeCaptureOverlay;", "")]
		public static unsafe Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay Create (Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture mode, global::Evsanix.DataCapture.Barcode.UI.Overlay.BarcodeCaptureOverlayStyle style)
		{
			try {
				var __p = stackalloc JniArgumentValue [2];
				__p [0] = new JniArgumentValue (mode == null ? IntPtr.Zero : ((global::Java.Lang.Object) mode).Handle);
				__p [1] = new JniArgumentValue (style == null ? IntPtr.Zero : ((global::Java.Lang.Object) style).Handle);
				// The lookup key is the Java method name and its full JNI signature joined by a
				// dot; both parts must match the Java declaration exactly.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("create.(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture;Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;)Lcom/evsanix/datacapture/barcode/internal/module/ui/NativeBarcodeCaptureOverlay;", __p);
				// TransferLocalRef makes the returned wrapper own the local reference produced by
				// the call, so no separate release is needed here.
				return global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps both managed wrappers reachable until the Java call has returned, so their
				// handles cannot be released while Java is still using the raw values.
				GC.KeepAlive (mode);
				GC.KeepAlive (style);
			}
		}

		/// <summary>
		/// Same call pattern as Create, with one argument; the Java static chooses the style
		/// itself.
		/// </summary>
		[Register ("createWithDefaultStyle", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture;)Lcom/evsanix/datacapture/barcode/internal/module/ui/NativeBarcodeCaptureOverlay;", "")]
		public static unsafe Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay CreateWithDefaultStyle (Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture mode)
		{
			try {
				var __p = stackalloc JniArgumentValue [1];
				__p [0] = new JniArgumentValue (mode == null ? IntPtr.Zero : ((global::Java.Lang.Object) mode).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("createWithDefaultStyle.(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture;)Lcom/evsanix/datacapture/barcode/internal/module/ui/NativeBarcodeCaptureOverlay;", __p);
				return global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Barcode.Internal.Module.UI.NativeBarcodeCaptureOverlay> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				GC.KeepAlive (mode);
			}
		}

		/// <summary>
		/// Takes no arguments, so null is passed instead of an argument array.
		/// </summary>
		[Register ("defaultBrushForLocalizedOnlyBarcodes", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;", "")]
		public static unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush DefaultBrushForLocalizedOnlyBarcodes ()
		{
			var __rm = _members.StaticMethods.InvokeObjectMethod ("defaultBrushForLocalizedOnlyBarcodes.()Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;", null);
			return global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Same no-argument static call as above for the recognized-barcode default; the returned
		/// wrapper owns the reference.
		/// </summary>
		[Register ("defaultBrushForRecognizedBarcodes", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;", "")]
		public static unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush DefaultBrushForRecognizedBarcodes ()
		{
			var __rm = _members.StaticMethods.InvokeObjectMethod ("defaultBrushForRecognizedBarcodes.()Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;", null);
			return global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Asks Java for the default brush tied to a given style; a null style is sent as a zero
		/// handle, and it is kept alive until the call ends.
		/// </summary>
		[Register ("getDefaultBrushForStyle", "(Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;)Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;", "")]
		public static unsafe Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush GetDefaultBrushForStyle (global::Evsanix.DataCapture.Barcode.UI.Overlay.BarcodeCaptureOverlayStyle style)
		{
			try {
				var __p = stackalloc JniArgumentValue [1];
				__p [0] = new JniArgumentValue (style == null ? IntPtr.Zero : ((global::Java.Lang.Object) style).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("getDefaultBrushForStyle.(Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;)Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;", __p);
				return global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				GC.KeepAlive (style);
			}
		}

		/// <summary>
		/// The third string in each Register attribute is the connector method name, and it must
		/// equal one of the Get…Handler methods above for Java to reach a managed override of this
		/// accessor.
		/// </summary>
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush BrushForRecognizedBarcodes {
			[Register ("getBrushForRecognizedBarcodes", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;", "GetGetBrushForRecognizedBarcodesHandler")] get;
			[Register ("setBrushForRecognizedBarcodes", "(Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;)V", "GetSetBrushForRecognizedBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_Handler")] set;
		}

		/// <summary>
		/// Boolean property with both accessors, bound to the getShouldShowScanAreaGuides and
		/// setShouldShowScanAreaGuides connectors.
		/// </summary>
		public abstract bool ShouldShowScanAreaGuides {
			[Register ("getShouldShowScanAreaGuides", "()Z", "GetGetShouldShowScanAreaGuidesHandler")] get;
			[Register ("setShouldShowScanAreaGuides", "(Z)V", "GetSetShouldShowScanAreaGuides_ZHandler")] set;
		}

		/// <summary>
		/// Read-only on both sides, matching the single getStyle connector.
		/// </summary>
		public abstract global::Evsanix.DataCapture.Barcode.UI.Overlay.BarcodeCaptureOverlayStyle Style {
			[Register ("getStyle", "()Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;", "GetGetStyleHandler")] get;
		}

		/// <summary>
		/// Getter and setter each carry their own signature and connector name; a change to either
		/// one must be made both here and in the invoker's overrides.
		/// </summary>
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder.NativeViewfinder Viewfinder {
			[Register ("getViewfinder", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;", "GetGetViewfinderHandler")] get;
			[Register ("setViewfinder", "(Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;)V", "GetSetViewfinder_Lcom_evsanix_datacapture_core_internal_sdk_ui_viewfinder_NativeViewfinder_Handler")] set;
		}

		/// <summary>
		/// Returns this overlay as the more general NativeDataCaptureOverlay type, as declared by
		/// the Java signature.
		/// </summary>
		[Register ("asDataCaptureOverlay", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/overlay/NativeDataCaptureOverlay;", "GetAsDataCaptureOverlayHandler")]
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Overlay.NativeDataCaptureOverlay AsDataCaptureOverlay ();

		[Register ("setBrushForLocalizedOnlyBarcodes", "(Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;)V", "GetSetBrushForLocalizedOnlyBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_Handler")]
		public abstract void SetBrushForLocalizedOnlyBarcodes (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush p0);
	}

	/// <summary>
	/// Concrete subclass used for a Java object of this class that has no managed subclass of its
	/// own. Each member is implemented by calling the Java method on the wrapped object.
	/// </summary>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/internal/module/ui/NativeBarcodeCaptureOverlay", DoNotGenerateAcw=true)]
	internal class NativeBarcodeCaptureOverlayInvoker : NativeBarcodeCaptureOverlay {

		/// <summary>
		/// Only the handle-wrapping constructor exists, so an invoker is always built around a Java
		/// object that already exists.
		/// </summary>
		public NativeBarcodeCaptureOverlayInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// The invoker has its own member table, keyed to the invoker type but to the same Java
		/// class name, so its instance calls resolve against that class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/internal/module/ui/NativeBarcodeCaptureOverlay", typeof (NativeBarcodeCaptureOverlayInvoker));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Each invoker member builds its method key and calls the abstract Java method on this
		/// object, so the Java object's own implementation runs.
		/// </summary>
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush BrushForRecognizedBarcodes {
			[Register ("getBrushForRecognizedBarcodes", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;", "GetGetBrushForRecognizedBarcodesHandler")]
			get {
				const string __id = "getBrushForRecognizedBarcodes.()Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;";
				// The getter takes no arguments, so null is passed for the argument array.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
			[Register ("setBrushForRecognizedBarcodes", "(Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;)V", "GetSetBrushForRecognizedBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_Handler")]
			set {
				// The brush is passed by its handle, or a zero handle for null, and kept alive
				// until the Java setter returns.
				const string __id = "setBrushForRecognizedBarcodes.(Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;)V";
				try {
					var __p = stackalloc JniArgumentValue [1];
					__p [0] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __p);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Boolean accessors pass and return the value directly; with no object handle involved, no
		/// KeepAlive is needed.
		/// </summary>
		public override unsafe bool ShouldShowScanAreaGuides {
			[Register ("getShouldShowScanAreaGuides", "()Z", "GetGetShouldShowScanAreaGuidesHandler")]
			get {
				const string __id = "getShouldShowScanAreaGuides.()Z";
				return _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, null);
			}
			[Register ("setShouldShowScanAreaGuides", "(Z)V", "GetSetShouldShowScanAreaGuides_ZHandler")]
			set {
				const string __id = "setShouldShowScanAreaGuides.(Z)V";
				var __p = stackalloc JniArgumentValue [1];
				// The bool goes straight into the argument slot; JNI carries it as a Java boolean.
				__p [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __p);
			}
		}

		/// <summary>
		/// The style returned by Java is wrapped with TransferLocalRef, so the wrapper owns the new
		/// local reference.
		/// </summary>
		public override unsafe global::Evsanix.DataCapture.Barcode.UI.Overlay.BarcodeCaptureOverlayStyle Style {
			[Register ("getStyle", "()Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;", "GetGetStyleHandler")]
			get {
				const string __id = "getStyle.()Lcom/evsanix/datacapture/barcode/ui/overlay/BarcodeCaptureOverlayStyle;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.UI.Overlay.BarcodeCaptureOverlayStyle> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Viewfinder getter and setter follow the brush pattern: wrap the returned reference, or
		/// pass the argument's handle and keep it alive.
		/// </summary>
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder.NativeViewfinder Viewfinder {
			[Register ("getViewfinder", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;", "GetGetViewfinderHandler")]
			get {
				const string __id = "getViewfinder.()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder.NativeViewfinder> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
			[Register ("setViewfinder", "(Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;)V", "GetSetViewfinder_Lcom_evsanix_datacapture_core_internal_sdk_ui_viewfinder_NativeViewfinder_Handler")]
			set {
				const string __id = "setViewfinder.(Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;)V";
				try {
					var __p = stackalloc JniArgumentValue [1];
					// A null viewfinder is sent to Java as a zero handle.
					__p [0] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __p);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Calls the Java method on this object and wraps the returned overlay, taking ownership of
		/// the local reference.
		/// </summary>
		[Register ("asDataCaptureOverlay", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/overlay/NativeDataCaptureOverlay;", "GetAsDataCaptureOverlayHandler")]
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Overlay.NativeDataCaptureOverlay AsDataCaptureOverlay ()
		{
			const string __id = "asDataCaptureOverlay.()Lcom/evsanix/datacapture/core/internal/sdk/ui/overlay/NativeDataCaptureOverlay;";
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Overlay.NativeDataCaptureOverlay> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Sends the brush handle, or a zero handle for null, to the Java method on this object,
		/// and keeps p0 reachable until the call finishes.
		/// </summary>
		[Register ("setBrushForLocalizedOnlyBarcodes", "(Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;)V", "GetSetBrushForLocalizedOnlyBarcodes_Lcom_evsanix_datacapture_core_internal_sdk_ui_style_NativeBrush_Handler")]
		public override unsafe void SetBrushForLocalizedOnlyBarcodes (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Style.NativeBrush p0)
		{
			const string __id = "setBrushForLocalizedOnlyBarcodes.(Lcom/evsanix/datacapture/core/internal/sdk/ui/style/NativeBrush;)V";
			try {
				var __p = stackalloc JniArgumentValue [1];
				__p [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __p);
			} finally {
				GC.KeepAlive (p0);
			}
		}

	}
}
