/*
 * Exposes an abstract Java barcode-capture class to .NET, so managed code can call into it and
 * managed subclasses can implement it. Each abstract member has a Register attribute that names
 * the Java method, its JNI signature and a handler method. When Java calls that method on a
 * managed subclass, the runtime asks for the named handler. The handler builds a delegate around a
 * static n_ method, which maps the raw Java this pointer back to the managed object, converts any
 * object argument, calls the override and returns any object result as a new local JNI reference.
 * Calls in the other direction go through the shared _members table, as in the constructor and the
 * static Create factory.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.Runtime;
using Java.Interop;

#nullable restore

namespace Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture", DoNotGenerateAcw=true)]
	public abstract class NativeBarcodeCapture : global::Java.Lang.Object {

		/// <summary>
		/// Per-type lookup table for the Java class, created when the type is initialized.
		/// class_ref, the threshold properties, the constructor and Create all read the class
		/// reference and method lookups from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture", typeof (NativeBarcodeCapture));

		/// <summary>
		/// Read-only on the Java side. An override supplies the value, and
		/// n_GetBarcodeCaptureLicenseInfo hands it back to Java callers.
		/// </summary>
		public abstract global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureLicenseInfo BarcodeCaptureLicenseInfo {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='getBarcodeCaptureLicenseInfo' and count(parameter)=0]"
			[Register ("getBarcodeCaptureLicenseInfo", "()Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureLicenseInfo;", "GetGetBarcodeCaptureLicenseInfoHandler")]
			get;
		}

		/// <summary>
		/// Java reads this through n_GetContext, which wraps the override's result in a fresh local
		/// reference.
		/// </summary>
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext Context {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='getContext' and count(parameter)=0]"
			[Register ("getContext", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;", "GetGetContextHandler")]
			get;
		}

		/// <summary>
		/// Mapped to the Java isEnabled/setEnabled pair. A boolean crosses JNI as a plain value, so
		/// n_IsEnabled and n_SetEnabled_Z need no handle conversion, unlike the object-valued
		/// members.
		/// </summary>
		public abstract bool Enabled {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='isEnabled' and count(parameter)=0]"
			[Register ("isEnabled", "()Z", "GetIsEnabledHandler")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='setEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setEnabled", "(Z)V", "GetSetEnabled_ZHandler")]
			set;
		}

		/// <summary>
		/// Both accessors are abstract, so every Java read or write reaches the subclass override
		/// through n_GetPointOfInterest or the matching setter callback. A null sent from Java
		/// arrives in the setter as null.
		/// </summary>
		public abstract global::Evsanix.DataCapture.Core.Common.Geometry.PointWithUnit PointOfInterest {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='getPointOfInterest' and count(parameter)=0]"
			[Register ("getPointOfInterest", "()Lcom/evsanix/datacapture/core/common/geometry/PointWithUnit;", "GetGetPointOfInterestHandler")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='setPointOfInterest' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.core.common.geometry.PointWithUnit']]"
			[Register ("setPointOfInterest", "(Lcom/evsanix/datacapture/core/common/geometry/PointWithUnit;)V", "GetSetPointOfInterest_Lcom_evsanix_datacapture_core_common_geometry_PointWithUnit_Handler")]
			set;
		}

		/// <summary>
		/// Read-only. Java fetches it through n_GetSession, which follows the same getter path as
		/// Context.
		/// </summary>
		public abstract global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureSession Session {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='getSession' and count(parameter)=0]"
			[Register ("getSession", "()Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSession;", "GetGetSessionHandler")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='addListenerAsync' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.barcode.internal.module.capture.NativeBarcodeCaptureListener']]"
		[global::Android.Runtime.Register ("addListenerAsync", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureListener;)V", "GetAddListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_Handler")]
		public abstract void AddListenerAsync (global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='applySettingsWrapped' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.barcode.internal.module.capture.NativeBarcodeCaptureSettings']]"
		[global::Android.Runtime.Register ("applySettingsWrapped", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSettings;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;", "GetApplySettingsWrapped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSettings_Handler")]
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture ApplySettingsWrapped (global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureSettings p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='asDataCaptureMode' and count(parameter)=0]"
		[global::Android.Runtime.Register ("asDataCaptureMode", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;", "GetAsDataCaptureModeHandler")]
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode AsDataCaptureMode ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='removeListenerAsync' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.barcode.internal.module.capture.NativeBarcodeCaptureListener']]"
		[global::Android.Runtime.Register ("removeListenerAsync", "(Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureListener;)V", "GetRemoveListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_Handler")]
		public abstract void RemoveListenerAsync (global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='setSuccessFeedback' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.core.internal.sdk.capture.NativeFeedback']]"
		[global::Android.Runtime.Register ("setSuccessFeedback", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeFeedback;)V", "GetSetSuccessFeedback_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeFeedback_Handler")]
		public abstract void SetSuccessFeedback (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeFeedback p0);

		/// <summary>
		/// Raw JNI handle of the Java class, read from the cached peer type in _members rather than
		/// looked up again on each access.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Kept out of the debugger and IntelliSense. It gives the base Java.Lang.Object this
		/// type's member table instead of the one for its own class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Paired with ThresholdType, it tells the base runtime which Java class this binding layer
		/// stands for. It returns the same handle as class_ref.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed half of the threshold pair. It returns the type recorded in _members, which is
		/// NativeBarcodeCapture itself and not the runtime subclass type.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when a managed wrapper is made for an existing Java object. The handle is adopted
		/// as transfer says, and no new Java instance is created.
		/// </summary>
		protected NativeBarcodeCapture (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/constructor[@name='NativeBarcodeCapture' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe NativeBarcodeCapture () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// JNI signature of the no-argument Java constructor. Both create calls below use it to
			// find that constructor.
			const string __id = "()V";

			// A nonzero handle means a Java object is already bound to this instance. Creating
			// another one would leave two Java objects for one managed object, so the constructor
			// stops here.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// Passing the runtime type instead of typeof(NativeBarcodeCapture) lets a managed
			// subclass get a Java object of its own matching class, so Java calls reach its
			// overrides.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			// TransferLocalRef hands the local reference from the create call to this wrapper,
			// which keeps its own reference from then on. After this step Handle is nonzero.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Completes construction by running the Java constructor named by __id on the object
			// now bound to this instance.
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		/// <summary>
		/// Cached callback delegate for the license-info getter. It stays null until Java first
		/// asks for the handler.
		/// </summary>
		static Delegate? cb_getBarcodeCaptureLicenseInfo;
#pragma warning disable 0169
		/// <summary>
		/// Reached only through the handler name string in the Register attribute on
		/// BarcodeCaptureLicenseInfo, which is why the unused-member warning is turned off around
		/// it. The ??= builds the delegate once through JNINativeWrapper and then reuses it.
		/// </summary>
		static Delegate GetGetBarcodeCaptureLicenseInfoHandler () => cb_getBarcodeCaptureLicenseInfo ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetBarcodeCaptureLicenseInfo));
		/// <summary>
		/// Entry point Java calls with its JNI environment and the Java object pointer. It returns
		/// an IntPtr because an object result has to cross back as a JNI handle.
		/// </summary>
		static IntPtr n_GetBarcodeCaptureLicenseInfo (IntPtr jnienv, IntPtr native__this)
		{
			// Finds the managed object bound to the Java this pointer. DoNotTransfer leaves the
			// caller's reference untouched, and the ! only silences nullable warnings without
			// checking anything.
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// ToLocalJniHandle gives Java a new local reference to the override's result. A null
			// result becomes a null reference on the Java side.
			return JNIEnv.ToLocalJniHandle (__this.BarcodeCaptureLicenseInfo);
		}
#pragma warning restore 0169

		/// <summary>
		/// Lazy delegate cache for the getContext callback, filled the first time Java asks for
		/// GetGetContextHandler.
		/// </summary>
		static Delegate? cb_getContext;
#pragma warning disable 0169
		/// <summary>
		/// Same build-once pattern as the license-info handler, wrapping n_GetContext.
		/// </summary>
		static Delegate GetGetContextHandler () => cb_getContext ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetContext));
		static IntPtr n_GetContext (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns the override's context as a new local reference for the Java caller.
			return JNIEnv.ToLocalJniHandle (__this.Context);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the isEnabled callback.
		/// </summary>
		static Delegate? cb_isEnabled;
#pragma warning disable 0169
		/// <summary>
		/// Uses the marshal delegate whose name ends in Z, matching the ()Z signature in the
		/// Register attribute, instead of the object-returning one used for the getters above.
		/// </summary>
		static Delegate GetIsEnabledHandler () => cb_isEnabled ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_Z (n_IsEnabled));
		static bool n_IsEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The bool goes back to Java directly, with no handle created or released.
			return __this.Enabled;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the setEnabled callback.
		/// </summary>
		static Delegate? cb_setEnabled_Z;
#pragma warning disable 0169
		/// <summary>
		/// Its marshal delegate takes the extra boolean argument and returns nothing, matching the
		/// (Z)V signature.
		/// </summary>
		static Delegate GetSetEnabled_ZHandler () => cb_setEnabled_Z ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPZ_V (n_SetEnabled_Z));
		static void n_SetEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Writes straight into the override. Any effect of enabling or disabling happens in
			// the subclass setter.
			__this.Enabled = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the getPointOfInterest callback.
		/// </summary>
		static Delegate? cb_getPointOfInterest;
#pragma warning disable 0169
		static Delegate GetGetPointOfInterestHandler () => cb_getPointOfInterest ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetPointOfInterest));
		static IntPtr n_GetPointOfInterest (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Wraps the override's point in a new local reference, or returns a null reference
			// when the override returns null.
			return JNIEnv.ToLocalJniHandle (__this.PointOfInterest);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the setPointOfInterest callback. The long name encodes the Java
		/// parameter type, which keeps it distinct from any other overload.
		/// </summary>
		static Delegate? cb_setPointOfInterest_Lcom_evsanix_datacapture_core_common_geometry_PointWithUnit_;
#pragma warning disable 0169
		/// <summary>
		/// Built once, like the other handlers. Its marshal delegate takes one object argument and
		/// returns nothing.
		/// </summary>
		static Delegate GetSetPointOfInterest_Lcom_evsanix_datacapture_core_common_geometry_PointWithUnit_Handler () => cb_setPointOfInterest_Lcom_evsanix_datacapture_core_common_geometry_PointWithUnit_ ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetPointOfInterest_Lcom_evsanix_datacapture_core_common_geometry_PointWithUnit_));
		static void n_SetPointOfInterest_Lcom_evsanix_datacapture_core_common_geometry_PointWithUnit_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Converts the incoming Java handle to its managed wrapper without taking ownership. A
			// Java null gives null here despite the !, so the setter override must handle null.
			global::Evsanix.DataCapture.Core.Common.Geometry.PointWithUnit? p0 = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.PointWithUnit> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			// Passes the converted point to the override. Nothing is returned to Java.
			__this.PointOfInterest = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the getSession callback.
		/// </summary>
		static Delegate? cb_getSession;
#pragma warning disable 0169
		static Delegate GetGetSessionHandler () => cb_getSession ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetSession));
		static IntPtr n_GetSession (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns the override's session as a new local reference.
			return JNIEnv.ToLocalJniHandle (__this.Session);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the addListenerAsync callback.
		/// </summary>
		static Delegate? cb_addListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_;
#pragma warning disable 0169
		static Delegate GetAddListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_Handler () => cb_addListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_ ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_AddListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_));
		static void n_AddListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Looks up the managed wrapper for the Java listener, leaving the caller's reference
			// untouched. A null listener from Java stays null.
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureListener? p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureListener> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			// The Java call returns as soon as this override returns. Any further asynchronous
			// work is up to the subclass.
			__this.AddListenerAsync (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the applySettingsWrapped callback, the only listener- or
		/// settings-style callback here that returns an object.
		/// </summary>
		static Delegate? cb_applySettingsWrapped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSettings_;
#pragma warning disable 0169
		/// <summary>
		/// Uses the marshal delegate that takes one object and returns one, matching a signature
		/// that takes settings and returns a future.
		/// </summary>
		static Delegate GetApplySettingsWrapped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSettings_Handler () => cb_applySettingsWrapped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSettings_ ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_ApplySettingsWrapped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSettings_));
		static IntPtr n_ApplySettingsWrapped_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureSettings_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Converts the incoming settings handle without taking ownership. A null from Java
			// arrives as null.
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureSettings? p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureSettings> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			// Returns a local reference to the future the override produces. If the override
			// returns null, Java receives a null reference.
			return JNIEnv.ToLocalJniHandle (__this.ApplySettingsWrapped (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the asDataCaptureMode callback.
		/// </summary>
		static Delegate? cb_asDataCaptureMode;
#pragma warning disable 0169
		static Delegate GetAsDataCaptureModeHandler () => cb_asDataCaptureMode ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_AsDataCaptureMode));
		static IntPtr n_AsDataCaptureMode (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Hands Java a local reference to the object the override returns for this conversion.
			return JNIEnv.ToLocalJniHandle (__this.AsDataCaptureMode ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCapture']/method[@name='create' and count(parameter)=2 and parameter[1][@type='com.evsanix.datacapture.core.internal.sdk.capture.NativeDataCaptureContext'] and parameter[2][@type='com.evsanix.datacapture.barcode.internal.module.capture.NativeBarcodeCaptureSettings']]"
		[Register ("create", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSettings;)Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture;", "")]
		public unsafe static global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture? Create (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? context, global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureSettings? settings)
		{
			// Full lookup key for the static Java factory: the method name plus its signature,
			// which takes a context and settings and returns a NativeBarcodeCapture.
			const string __id = "create.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSettings;)Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCapture;";
			// The finally block keeps both arguments alive even when the Java call throws.
			try {
				// Two JNI argument slots on the stack, one for each Java parameter in declared
				// order. This needs the unsafe context on the method.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null context is passed to Java as a null reference (IntPtr.Zero). Otherwise
				// the wrapper's existing handle is passed directly.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// Settings are handled the same way as the context, filling the second slot.
				__args [1] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) settings).Handle);
				// Runs the static Java create method. The result is a local reference, or zero
				// when Java returns null.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// Takes ownership of the local reference and returns the managed wrapper for it,
				// reusing one already bound to that Java object. A zero handle gives null, which
				// the nullable return type allows.
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps context and settings reachable until the Java call has finished, so their
				// handles are not released while Java may still be reading them.
				GC.KeepAlive (context);
				GC.KeepAlive (settings);
			}
		}

		/// <summary>
		/// Cached delegate for the removeListenerAsync callback.
		/// </summary>
		static Delegate? cb_removeListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_;
#pragma warning disable 0169
		/// <summary>
		/// Built once, like the add-listener handler, with the one-object, void marshal shape.
		/// </summary>
		static Delegate GetRemoveListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_Handler () => cb_removeListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_ ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_RemoveListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_));
		static void n_RemoveListenerAsync_Lcom_evsanix_datacapture_barcode_internal_module_capture_NativeBarcodeCaptureListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Converts the listener handle without taking ownership. For the same Java object this
			// lookup gives back its bound wrapper, as add-listener does.
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureListener? p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureListener> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			// Hands the listener to the override. Nothing is returned to Java.
			__this.RemoveListenerAsync (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the setSuccessFeedback callback.
		/// </summary>
		static Delegate? cb_setSuccessFeedback_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeFeedback_;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy build as the other handlers, wrapping the feedback setter callback.
		/// </summary>
		static Delegate GetSetSuccessFeedback_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeFeedback_Handler () => cb_setSuccessFeedback_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeFeedback_ ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetSuccessFeedback_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeFeedback_));
		static void n_SetSuccessFeedback_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeFeedback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCapture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Converts the feedback handle without taking ownership. A Java null reaches the
			// override as null.
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeFeedback? p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeFeedback> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			// Passes the feedback to the override, which decides how and when it is used.
			__this.SetSuccessFeedback (p0);
		}
#pragma warning restore 0169

	}
}
