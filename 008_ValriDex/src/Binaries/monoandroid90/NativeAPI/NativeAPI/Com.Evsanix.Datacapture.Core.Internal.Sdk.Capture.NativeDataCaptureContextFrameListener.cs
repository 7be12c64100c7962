/*
 * Lets managed code receive frame and observation callbacks from a Java data capture context by
 * subclassing this abstract peer. Java calls reach the static n_ methods. The runtime binds those
 * methods through the handler factories named in each Register attribute. Each n_ method turns the
 * raw JNI handles into managed wrappers and forwards them to the matching abstract method that a
 * subclass implements. The public constructor creates the backing Java object, so an instance can
 * be handed to Java code such as NativeDataCaptureContextInvoker.AddFrameListenerAsync.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

#pragma warning disable CS0628
#pragma warning disable CS0114

namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeDataCaptureContextFrameListener']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextFrameListener", DoNotGenerateAcw=true)]
	public abstract class NativeDataCaptureContextFrameListener : global::Java.Lang.Object {

		/// <summary>
		/// Holds the Java class lookup and caches method and constructor IDs, keyed by JNI
		/// signature strings such as "()V". Every JNI call in this class goes through this one
		/// static instance, so its class name must match the one in the Register attribute.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextFrameListener", typeof (NativeDataCaptureContextFrameListener));
		/// <summary>
		/// Raw JNI class handle taken from _members, exposed within the assembly so callers need no
		/// separate class lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returns the shared _members, so calls made by the Java.Lang.Object base resolve against
		/// this Java class and not a generic one.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The base class compares the instance against this Java class to choose between virtual
		/// and non-virtual Java dispatch.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// This is the managed counterpart of ThresholdClass. An instance whose runtime type
		/// differs from this type is treated as a subclass.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists. The transfer argument decides whether this peer
		/// takes over the given reference or leaves it with the caller.
		/// </summary>
		protected NativeDataCaptureContextFrameListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeDataCaptureContextFrameListener']/constructor[@name='NativeDataCaptureContextFrameListener' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe NativeDataCaptureContextFrameListener () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is non-zero here only if a Java object was attached while the base
			// constructor ran, for example when Java created the instance first. In that case no
			// second Java object is created.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			// Passes GetType() rather than this base type, so a subclass gets its own Java type
			// whose callbacks reach its overrides. The null argument list matches the no-argument
			// "()V" constructor.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
			// TransferLocalRef makes this peer own the returned local reference, turning it into a
			// longer-lived reference and freeing the local one.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the Java "()V" constructor on the object whose handle was just stored. It must
			// come after SetHandle, so the Java object is already tied to this managed peer.
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		/// <summary>
		/// Caches the native callback for onFrameProcessingFinished. It stays null until the
		/// runtime first asks for the handler. After that it keeps the delegate referenced, so the
		/// delegate is not collected while Java can still call it.
		/// </summary>
		static Delegate? cb_onFrameProcessingFinished_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_;
#pragma warning disable 0169
		/// <summary>
		/// This is the connector named in the Register attribute of OnFrameProcessingFinished; the
		/// runtime calls it when it binds the Java method. JNINativeWrapper.CreateDelegate wraps
		/// the n_ method so that managed exceptions are handled at the JNI boundary instead of
		/// unwinding into Java frames.
		/// </summary>
		static Delegate GetOnFrameProcessingFinished_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_Handler ()
		{
			// Builds the delegate on the first request only; later requests return the cached
			// instance.
			if (cb_onFrameProcessingFinished_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ == null)
				cb_onFrameProcessingFinished_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnFrameProcessingFinished_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_);
			return cb_onFrameProcessingFinished_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_;
		}

		/// <summary>
		/// Entry point Java calls for onFrameProcessingFinished. jnienv is the JNI environment,
		/// native__this is the Java listener, and native_p0 and native_p1 are the context and frame
		/// data handles.
		/// </summary>
		static void n_OnFrameProcessingFinished_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// Finds the managed subclass instance bound to this Java object. DoNotTransfer leaves
			// the caller's local reference to JNI, which frees it when the call returns.
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// GetObject returns the already registered peer for this handle or creates a wrapper
			// for it. A null handle yields null, because the ! operator only silences the nullable
			// warning.
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Data.NativeFrameData p1 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Data.NativeFrameData> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// Runs the subclass override on the Java thread that made the call. An exception
			// thrown here reaches the wrapper made by JNINativeWrapper.CreateDelegate.
			__this.OnFrameProcessingFinished (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// The attribute ties this method to its Java name, its JNI signature and the connector
		/// that supplies the native callback. All three must stay in step with the Java class, or
		/// the callback cannot be bound.
		/// </summary>
		[Register ("onFrameProcessingFinished", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/sdk/data/NativeFrameData;)V", "GetOnFrameProcessingFinished_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_Handler")]
		public abstract void OnFrameProcessingFinished (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0, global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Data.NativeFrameData p1);

		/// <summary>
		/// Delegate cache for onFrameProcessingStarted, filled lazily in the same way as the
		/// frame-finished cache.
		/// </summary>
		static Delegate? cb_onFrameProcessingStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for onFrameProcessingStarted. It uses the same four-handle Action shape,
		/// because that Java method has the same two object parameters.
		/// </summary>
		static Delegate GetOnFrameProcessingStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_Handler ()
		{
			if (cb_onFrameProcessingStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ == null)
				cb_onFrameProcessingStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnFrameProcessingStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_);
			return cb_onFrameProcessingStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_;
		}

		/// <summary>
		/// Converts the listener, context and frame data handles exactly as the frame-finished path
		/// does, then forwards them to OnFrameProcessingStarted.
		/// </summary>
		static void n_OnFrameProcessingStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Data.NativeFrameData p1 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Data.NativeFrameData> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.OnFrameProcessingStarted (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Subclasses implement this; the frame data arrives as a wrapper over a reference that is
		/// valid for this call.
		/// </summary>
		[Register ("onFrameProcessingStarted", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/sdk/data/NativeFrameData;)V", "GetOnFrameProcessingStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_data_NativeFrameData_Handler")]
		public abstract void OnFrameProcessingStarted (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0, global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Data.NativeFrameData p1);

		/// <summary>
		/// Delegate cache for onObservationStarted. It stays null until the runtime first requests
		/// the connector.
		/// </summary>
		static Delegate? cb_onObservationStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_;
#pragma warning disable 0169
		/// <summary>
		/// This callback takes only the context, so the delegate is an Action over three handles:
		/// environment, listener and context.
		/// </summary>
		static Delegate GetOnObservationStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler ()
		{
			if (cb_onObservationStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ == null)
				cb_onObservationStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnObservationStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_);
			return cb_onObservationStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_;
		}

		/// <summary>
		/// Resolves the listener and context from their handles without taking ownership, then
		/// forwards to OnObservationStarted.
		/// </summary>
		static void n_OnObservationStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.OnObservationStarted (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Subclasses implement this to react when Java reports that observation started for the
		/// given context.
		/// </summary>
		[Register ("onObservationStarted", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", "GetOnObservationStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler")]
		public abstract void OnObservationStarted (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0);

		/// <summary>
		/// Delegate cache for onObservationStopped, filled on first request like the other caches.
		/// </summary>
		static Delegate? cb_onObservationStopped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_;
#pragma warning disable 0169
		/// <summary>
		/// Same three-handle shape as the observation-started connector.
		/// </summary>
		static Delegate GetOnObservationStopped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler ()
		{
			if (cb_onObservationStopped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ == null)
				cb_onObservationStopped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnObservationStopped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_);
			return cb_onObservationStopped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_;
		}

		/// <summary>
		/// Mirrors the observation-started entry point but forwards to OnObservationStopped.
		/// </summary>
		static void n_OnObservationStopped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.OnObservationStopped (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Subclasses implement this; the context wrapper is resolved from a reference that the
		/// Java caller still owns.
		/// </summary>
		[Register ("onObservationStopped", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", "GetOnObservationStopped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler")]
		public abstract void OnObservationStopped (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0);

	}
}
