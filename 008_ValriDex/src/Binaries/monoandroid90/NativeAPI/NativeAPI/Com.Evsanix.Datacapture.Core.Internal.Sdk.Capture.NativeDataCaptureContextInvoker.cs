/*
 * Implements each member of NativeDataCaptureContext by calling the method of the same name on an
 * existing Java object through JNI, so Java instances of that class can be used from managed code.
 * Every call looks up its method ID in the shared _members cache by a name-plus-signature string.
 * It marshals any arguments into a stack-allocated JniArgumentValue array and makes a virtual Java
 * call. Object results arrive as local references that the returned wrapper takes over. Reference
 * arguments are kept alive with GC.KeepAlive until the Java call has returned, and a null argument
 * is sent to Java as a null reference.
 */
using System;
using Android.Runtime;
using Java.Interop;

#pragma warning disable CS0628
#pragma warning disable CS0114

namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture
{
	/// <summary>
	/// Registered under the same Java class name as NativeDataCaptureContext, so it wraps handles
	/// of that Java class. DoNotGenerateAcw=true means no Java subclass is built for it, because it
	/// wraps the existing class rather than extending it.
	/// </summary>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext", DoNotGenerateAcw=true)]
	internal class NativeDataCaptureContextInvoker : global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext {

		/// <summary>
		/// Method ID cache for the Java class. The typeof argument makes this invoker the managed
		/// peer type that _members reports.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext", typeof (NativeDataCaptureContextInvoker));

		/// <summary>
		/// Returns the invoker's own _members, so base-class calls look up methods through this
		/// cache.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the invoker as the threshold type, which the base class uses when deciding how
		/// to dispatch calls on this instance.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this to wrap a handle it already holds; transfer decides whether the
		/// new wrapper owns that reference.
		/// </summary>
		public NativeDataCaptureContextInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Nothing is cached here, so every read makes a fresh JNI call to the Java getter.
		/// </summary>
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeFrameOfReference FrameOfReference {
			[global::Android.Runtime.Register ("getFrameOfReference", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeFrameOfReference;", "GetGetFrameOfReferenceHandler")]
			get {
				// The ID is the Java method name, a dot, then its JNI signature. _members uses it
				// to find the method ID and cache it on first use.
				const string __id = "getFrameOfReference.()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeFrameOfReference;";

				// The getter takes no arguments, so null is passed in place of an argument array.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// TransferLocalRef hands the returned local reference to the wrapper, which
				// releases it. The ! operator only silences the nullable warning, so a null Java
				// result still arrives as null.
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeFrameOfReference> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Same pattern as FrameOfReference: a fresh JNI call on every read, returning the Java
		/// frame source.
		/// </summary>
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Module.Source.NativeFrameSource FrameSource {
			[global::Android.Runtime.Register ("getFrameSource", "()Lcom/evsanix/datacapture/core/internal/module/source/NativeFrameSource;", "GetGetFrameSourceHandler")]
			get {
				const string __id = "getFrameSource.()Lcom/evsanix/datacapture/core/internal/module/source/NativeFrameSource;";

				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Module.Source.NativeFrameSource> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Reads the license information through the same uncached getter pattern.
		/// </summary>
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeLicenseInfo LicenseInfo {
			[global::Android.Runtime.Register ("getLicenseInfo", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeLicenseInfo;", "GetGetLicenseInfoHandler")]
			get {
				const string __id = "getLicenseInfo.()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeLicenseInfo;";

				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeLicenseInfo> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Reads the Java settings object on every access; changes go through ApplySettings instead
		/// of a setter.
		/// </summary>
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Module.Capture.NativeRecognitionContextSettings Settings {
			[global::Android.Runtime.Register ("getSettings", "()Lcom/evsanix/datacapture/core/internal/module/capture/NativeRecognitionContextSettings;", "GetGetSettingsHandler")]
			get {
				const string __id = "getSettings.()Lcom/evsanix/datacapture/core/internal/module/capture/NativeRecognitionContextSettings;";

				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Module.Capture.NativeRecognitionContextSettings> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Passes the listener's Java object to the context. The listener must already have a
		/// handle, which its public constructor creates.
		/// </summary>
		[global::Android.Runtime.Register ("addFrameListenerAsync", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextFrameListener;)V", "GetAddFrameListenerAsync_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContextFrameListener_Handler")]
		public override unsafe void AddFrameListenerAsync (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener? p0)
		{
			// The key combines the Java name with the signature, which has one object parameter
			// and a void return.
			const string __id = "addFrameListenerAsync.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextFrameListener;)V";
			try {
				// One slot per Java parameter. stackalloc keeps the array on the stack for this
				// call only, which the unsafe modifier permits.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null listener is sent as a Java null reference rather than rejected here; how
				// that is handled is left to the Java method.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Keeps the managed listener reachable until the JNI call returns, so its
				// finalizer cannot release the handle that was just passed. Placing this in
				// finally makes it hold even when the call throws.
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Takes a listener and an int. p1 is passed to Java unchanged as a JNI int.
		/// </summary>
		[global::Android.Runtime.Register ("addListenerAsync", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextListener;I)V", "GetAddListenerAsync_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContextListener_IHandler")]
		public override unsafe void AddListenerAsync (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextListener? p0, int p1)
		{
			const string __id = "addListenerAsync.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextListener;I)V";
			try {
				// Two slots, in the order the signature "(L...;I)V" lists them: object first, then
				// int.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Only the listener needs KeepAlive; the int is copied into the argument slot.
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Returns a wrapper over the Java future, or null when Java returns null, as the nullable
		/// return type allows.
		/// </summary>
		[global::Android.Runtime.Register ("addModeAsyncWrapped", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;", "GetAddModeAsyncWrapped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureMode_Handler")]
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture? AddModeAsyncWrapped (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode? p0)
		{
			const string __id = "addModeAsyncWrapped.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				// There is no ! operator here, which matches the nullable result. The wrapper
				// takes over the returned local reference.
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Hands a settings object to the Java context. A null argument is sent as a Java null
		/// reference.
		/// </summary>
		[global::Android.Runtime.Register ("applySettings", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextSettings;)V", "GetApplySettings_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContextSettings_Handler")]
		public override unsafe void ApplySettings (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings? p0)
		{
			const string __id = "applySettings.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextSettings;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// A void call with one argument slot; any result comes only from Java exceptions.
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// This only calls the Java method. The managed wrapper and its handle stay alive until
		/// they are disposed separately.
		/// </summary>
		[global::Android.Runtime.Register ("disposeAsync", "()V", "GetDisposeAsyncHandler")]
		public override unsafe void DisposeAsync ()
		{
			const string __id = "disposeAsync.()V";
			// No arguments, so null replaces the argument array.
			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Asks Java about one feature and returns its availability wrapper, or null if Java
		/// returns null.
		/// </summary>
		[global::Android.Runtime.Register ("getFeatureAvailability", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeLicensedFeature;)Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeFeatureAvailability;", "GetGetFeatureAvailability_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeLicensedFeature_Handler")]
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeFeatureAvailability? GetFeatureAvailability (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeLicensedFeature? p0)
		{
			const string __id = "getFeatureAvailability.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeLicensedFeature;)Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeFeatureAvailability;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				// The result reference is handed to the new wrapper, as with the other
				// object-returning calls.
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeFeatureAvailability> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Takes no arguments and returns the Java future, or null, through the same
		/// TransferLocalRef path.
		/// </summary>
		[global::Android.Runtime.Register ("removeAllModesAsyncWrapped", "()Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;", "GetRemoveAllModesAsyncWrappedHandler")]
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture? RemoveAllModesAsyncWrapped ()
		{
			const string __id = "removeAllModesAsyncWrapped.()Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Java receives the listener's own handle, so passing the same managed listener given to
		/// AddFrameListenerAsync passes the same Java object.
		/// </summary>
		[global::Android.Runtime.Register ("removeFrameListenerAsync", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextFrameListener;)V", "GetRemoveFrameListenerAsync_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContextFrameListener_Handler")]
		public override unsafe void RemoveFrameListenerAsync (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener? p0)
		{
			const string __id = "removeFrameListenerAsync.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextFrameListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Keeps the listener alive across the call, as when adding it.
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Unlike AddListenerAsync, this takes only the listener and no int argument.
		/// </summary>
		[global::Android.Runtime.Register ("removeListenerAsync", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextListener;)V", "GetRemoveListenerAsync_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContextListener_Handler")]
		public override unsafe void RemoveListenerAsync (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextListener? p0)
		{
			const string __id = "removeListenerAsync.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// The key's signature has one object parameter, so a single slot is enough.
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Mirrors AddModeAsyncWrapped: it sends one mode handle and returns a future wrapper or
		/// null.
		/// </summary>
		[global::Android.Runtime.Register ("removeModeAsyncWrapped", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;", "GetRemoveModeAsyncWrapped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureMode_Handler")]
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture? RemoveModeAsyncWrapped (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode? p0)
		{
			const string __id = "removeModeAsyncWrapped.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				// The returned local reference passes to the new wrapper; a null result stays
				// null.
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Sends a size, a float and an int in one call; the JNI signature "(L...;FI)V" fixes their
		/// order as object, float, int.
		/// </summary>
		[global::Android.Runtime.Register ("setFrameOfReferenceViewSizeAndOrientation", "(Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;FI)V", "GetSetFrameOfReferenceViewSizeAndOrientation_Lcom_evsanix_datacapture_core_common_geometry_SizeWithUnit_FIHandler")]
		public override unsafe void SetFrameOfReferenceViewSizeAndOrientation (global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithUnit p0, float p1, int p2)
		{
			const string __id = "setFrameOfReferenceViewSizeAndOrientation.(Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;FI)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				// p0 is declared non-nullable, but a null value is still sent as a Java null
				// reference instead of throwing here.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Only p0 is a managed object needing KeepAlive; the float and int are copied by
				// value.
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Passes a frame source handle, or a Java null for a null argument, and returns the Java
		/// future wrapper or null.
		/// </summary>
		[global::Android.Runtime.Register ("setFrameSourceAsyncWrapped", "(Lcom/evsanix/datacapture/core/internal/module/source/NativeFrameSource;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;", "GetSetFrameSourceAsyncWrapped_Lcom_evsanix_datacapture_core_internal_module_source_NativeFrameSource_Handler")]
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture? SetFrameSourceAsyncWrapped (global::Com.Evsanix.Datacapture.Core.Internal.Module.Source.NativeFrameSource? p0)
		{
			const string __id = "setFrameSourceAsyncWrapped.(Lcom/evsanix/datacapture/core/internal/module/source/NativeFrameSource;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			} finally {
				// Holds the frame source wrapper until the JNI call finishes, so its handle stays
				// valid throughout the call.
				GC.KeepAlive (p0);
			}
		}

	}
}
