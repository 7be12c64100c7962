/*
 * Lets managed code call a Java NativeWrappedFuture whose concrete class has no managed
 * counterpart. The invoker wraps an existing JNI handle, and Then forwards its callback to the
 * Java method then through cached JNI member lookups.
 */
namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async
{
	/// <java-name>
	/// com/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture
	/// </java-name>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture", DoNotGenerateAcw=true)]
	internal class NativeWrappedFutureInvoker : global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture {

		/// <summary>
		/// Wraps an existing Java reference. The transfer value decides whether this peer takes
		/// ownership of the handle or copies it.
		/// </summary>
		public NativeWrappedFutureInvoker (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// A single static lookup table for the Java class, shared by all instances, so method IDs
		/// are resolved once and then reused.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture", typeof (NativeWrappedFutureInvoker));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.async']/class[@name='NativeWrappedFuture']"
		[global::Android.Runtime.Register ("then", "(Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeBoolCallable;)V", "GetThen_Lcom_evsanix_datacapture_core_internal_sdk_common_async_NativeBoolCallable_Handler")]
		public override unsafe void Then (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeBoolCallable p0)
		{
			// This is the lookup key: the Java method name plus its JNI signature, which takes one
			// NativeBoolCallable and returns void.
			const string __id = "then.(Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeBoolCallable;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null callback is sent to Java as a null reference (IntPtr.Zero).
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Keeps p0 reachable until the JNI call returns, so its handle stays valid during
				// the call.
				global::System.GC.KeepAlive (p0);
			}
		}
	}
}
