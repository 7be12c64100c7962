/*
 * Binds an abstract Java capture-mode class in both directions. Managed code that holds a plain
 * Java object calls through NativeDataCaptureModeInvoker, which forwards each abstract member to
 * its Java method. When Java calls one of these methods on a managed subclass, the runtime asks
 * for the handler named in the member's Register attribute. That handler's native callback finds
 * the managed peer for Java's this and calls the managed override. The public constructor creates
 * a new Java object for a managed subclass, while the protected and invoker constructors wrap one
 * that already exists.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeDataCaptureMode']"
	[global::Android.Runtime.RegisterAttribute ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode", DoNotGenerateAcw=true)]
	public abstract class NativeDataCaptureMode : global::Java.Lang.Object
	{
		
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeDataCaptureMode']/constructor[@name='NativeDataCaptureMode' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe NativeDataCaptureMode () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the Java object already exists, for example when Java
			// created it first and the managed peer is being activated, so a second Java object
			// must not be created.
			if (Handle != IntPtr.Zero)
				return;

			// GetType() gives the runtime type, so a managed subclass gets an instance of its own
			// Java class rather than of this abstract one.
			JniObjectReference __result = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The handle is attached before the Java constructor runs, so any virtual call Java
			// makes from inside its constructor can already find this managed peer.
			SetHandle (__result.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the no-argument Java constructor on the object allocated above.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeDataCaptureMode']/method[@name='getContext' and count(parameter)=0]"
		[Register ("getContext", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;", "GetGetContextHandler")]
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext Context { [Register ("getContext", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;", "GetGetContextHandler")] get; }
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeDataCaptureMode']/method[@name='isAttachedToContext' and count(parameter)=0]"
		[Register ("isAttachedToContext", "()Z", "GetIsAttachedToContextHandler")]
		public abstract bool IsAttachedToContext { [Register ("isAttachedToContext", "()Z", "GetIsAttachedToContextHandler")] get; }
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeDataCaptureMode']/method[@name='isEnabled' and count(parameter)=0]"
		[Register ("isEnabled", "()Z", "GetIsEnabledHandler")]
		public abstract bool Enabled { [Register ("isEnabled", "()Z", "GetIsEnabledHandler")] get; [Register ("setEnabled", "(Z)V", "GetSetEnabled_ZHandler")] set; }
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeDataCaptureMode']/method[@name='onContextAttached' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.core.internal.sdk.capture.NativeDataCaptureContext']]"
		[Register ("onContextAttached", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", "GetOnContextAttached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler")]
		public abstract void OnContextAttached (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeDataCaptureMode']/method[@name='onContextDetached' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.core.internal.sdk.capture.NativeDataCaptureContext']]"
		[Register ("onContextDetached", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", "GetOnContextDetached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler")]
		public abstract void OnContextDetached (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0);
		
		/// <summary>
		/// The member table for the Java class, used by the constructor and shared by all
		/// instances; the invoker keeps its own table with its own managed type.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode", typeof (NativeDataCaptureMode));

		/// <summary>
		/// The JNI class handle from the member table, open to other binding code in this assembly.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// A JNI class handle the runtime uses during dispatch, paired with ThresholdType
			// below.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this to wrap an existing Java object; transfer says who owns the
		/// reference.
		/// </summary>
		protected NativeDataCaptureMode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {} 

		/// <summary>
		/// The cached callback delegate for getContext, which stays null until the handler below is
		/// first asked for it.
		/// </summary>
		static Delegate cb_getContext;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute of Context, so the runtime calls it when binding
		/// getContext for a managed subclass; later calls return the same cached delegate.
		/// </summary>
		static Delegate GetGetContextHandler ()
		{
			// CreateDelegate wraps the static method with the runtime's handling for managed
			// exceptions thrown during calls that come from Java.
			if (cb_getContext == null)
				cb_getContext = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetContext);
			return cb_getContext;
		}

		/// <summary>
		/// The entry point for Java calls to getContext: it finds the managed peer for Java's this
		/// and reads its Context override.
		/// </summary>
		static IntPtr n_GetContext (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the this reference belongs to the JNI call, not to the
			// wrapper.
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns a new local reference to the context's Java object as Java's result; a null
			// context becomes a zero handle, which Java sees as null.
			return JNIEnv.ToLocalJniHandle (__this.Context);
		}
#pragma warning restore 0169

		/// <summary>
		/// The cached delegate for isEnabled, filled on first request.
		/// </summary>
		static Delegate cb_isEnabled;
#pragma warning disable 0169
		static Delegate GetIsEnabledHandler ()
		{
			if (cb_isEnabled == null)
				cb_isEnabled = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsEnabled);
			return cb_isEnabled;
		}

		/// <summary>
		/// Called from Java for isEnabled; returns the value of the managed override as a Java
		/// boolean.
		/// </summary>
		static bool n_IsEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Enabled;
		}
#pragma warning restore 0169

		static Delegate cb_setEnabled_Z;
#pragma warning disable 0169
		/// <summary>
		/// The handler for setEnabled, the setter half of Enabled; it is cached the same way as the
		/// getter's.
		/// </summary>
		static Delegate GetSetEnabled_ZHandler ()
		{
			if (cb_setEnabled_Z == null)
				cb_setEnabled_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetEnabled_Z);
			return cb_setEnabled_Z;
		}

		/// <summary>
		/// Passes Java's boolean argument to the managed Enabled setter.
		/// </summary>
		static void n_SetEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Enabled = p0;
		}
#pragma warning restore 0169

		static Delegate cb_isAttachedToContext;
#pragma warning disable 0169
		/// <summary>
		/// The handler for isAttachedToContext, created lazily and cached in the field above.
		/// </summary>
		static Delegate GetIsAttachedToContextHandler ()
		{
			if (cb_isAttachedToContext == null)
				cb_isAttachedToContext = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsAttachedToContext);
			return cb_isAttachedToContext;
		}

		/// <summary>
		/// Called from Java for isAttachedToContext and answered by the managed override.
		/// </summary>
		static bool n_IsAttachedToContext (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsAttachedToContext;
		}
#pragma warning restore 0169

		static Delegate cb_onContextAttached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_;
#pragma warning disable 0169
		/// <summary>
		/// The handler for onContextAttached, built on first request and then reused.
		/// </summary>
		static Delegate GetOnContextAttached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler ()
		{
			if (cb_onContextAttached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ == null)
				cb_onContextAttached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnContextAttached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_);
			return cb_onContextAttached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_;
		}

		/// <summary>
		/// The entry point for onContextAttached: the receiver and the context argument are both
		/// wrapped without taking ownership, since the JNI call still owns those references.
		/// </summary>
		static void n_OnContextAttached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A zero context handle gives a null p0, which the override receives as is.
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnContextAttached (p0);
		}
#pragma warning restore 0169

		static Delegate cb_onContextDetached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_;
#pragma warning disable 0169
		/// <summary>
		/// The handler for onContextDetached, cached like the others.
		/// </summary>
		static Delegate GetOnContextDetached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler ()
		{
			if (cb_onContextDetached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ == null)
				cb_onContextDetached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnContextDetached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_);
			return cb_onContextDetached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_;
		}

		/// <summary>
		/// Mirrors the attach callback: it wraps both references without owning them and hands the
		/// context to the managed OnContextDetached override.
		/// </summary>
		static void n_OnContextDetached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnContextDetached (p0);
		}
#pragma warning restore 0169

	}

	/// <summary>
	/// The wrapper used when a Java object is seen through the abstract NativeDataCaptureMode type
	/// with no managed subclass behind it; each override calls the Java method.
	/// </summary>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode", DoNotGenerateAcw=true)]
	internal class NativeDataCaptureModeInvoker : NativeDataCaptureMode {

		public NativeDataCaptureModeInvoker (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}
		
		/// <summary>
		/// A separate member table, so ThresholdType reports the invoker type rather than the
		/// abstract class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode", typeof (NativeDataCaptureModeInvoker));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext Context {
			[Register ("getContext", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;", "GetGetContextHandler")]
			get {
				const string __id = "getContext.()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;";
				// A null argument pointer, because the Java getter takes no parameters.
				JniArgumentValue* __args = null;
				// A virtual call on the Java object, so the Java subclass's implementation runs.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				// Takes ownership of the returned local reference; a null Java result gives null.
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public override unsafe bool Enabled {
			[Register ("isEnabled", "()Z", "GetIsEnabledHandler")]
			get {
				const string __id = "isEnabled.()Z";
				JniArgumentValue* __args = null;
				// A primitive boolean result comes straight back from Java.
				return _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
			}
			[Register ("setEnabled", "(Z)V", "GetSetEnabled_ZHandler")]
			set {
				const string __id = "setEnabled.(Z)V";
				// One slot holds the boolean argument for setEnabled.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			}
		}

		public override unsafe bool IsAttachedToContext {
			[Register ("isAttachedToContext", "()Z", "GetIsAttachedToContextHandler")]
			get {
				const string __id = "isAttachedToContext.()Z";
				JniArgumentValue* __args = null;
				// Same no-argument boolean call as isEnabled, on a different Java method.
				return _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
			}
		}

		[Register ("onContextAttached", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", "GetOnContextAttached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler")]
		public override unsafe void OnContextAttached (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0)
		{
			const string __id = "onContextAttached.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null context is sent as a zero handle, which Java receives as null.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Keeps the context wrapper reachable until the Java call ends, so its handle
				// stays valid during the call.
				global::System.GC.KeepAlive (p0);
			}
		}

		[Register ("onContextDetached", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", "GetOnContextDetached_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler")]
		public override unsafe void OnContextDetached (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext p0)
		{
			const string __id = "onContextDetached.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Same marshalling as OnContextAttached: a null context becomes a zero handle.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Keeps the argument's wrapper alive until after the detach call returns.
				global::System.GC.KeepAlive (p0);
			}
		}

	}
}
