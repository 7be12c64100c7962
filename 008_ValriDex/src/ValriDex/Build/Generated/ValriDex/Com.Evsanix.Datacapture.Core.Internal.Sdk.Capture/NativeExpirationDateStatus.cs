/*
 * Binds a Java enum to managed code: three static properties read its constants, and ValueOf and
 * Values call the enum's own static methods. Each property reads its Java static field again on
 * every access and wraps the reference it gets. All lookups go through one shared member table.
 * Only the runtime creates instances, through the internal constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeExpirationDateStatus']"
	[global::Android.Runtime.RegisterAttribute ("com/evsanix/datacapture/core/internal/sdk/capture/NativeExpirationDateStatus", DoNotGenerateAcw=true)]
	public sealed class NativeExpirationDateStatus : global::Java.Lang.Enum
	{
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeExpirationDateStatus']/field[@name='AVAILABLE']"
		[Register ("AVAILABLE")]
		public static global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeExpirationDateStatus Available {
			get {
				// The field ID key is the field name followed by its JNI type signature; the
				// member table looks it up once and caches it.
				const string __id = "AVAILABLE.Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeExpirationDateStatus;";
				try {
					// Reads the static field on each access; nothing is cached on the managed side
					// here.
					var __v = _members.StaticFields.GetObjectValue (__id);
					// Wraps the field's local reference, which the wrapper takes over through
					// TransferLocalRef.
					return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeExpirationDateStatus> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeExpirationDateStatus']/field[@name='NOT_AVAILABLE']"
		[Register ("NOT_AVAILABLE")]
		public static global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeExpirationDateStatus NotAvailable {
			get {
				// Same lookup as Available, for the NOT_AVAILABLE field.
				const string __id = "NOT_AVAILABLE.Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeExpirationDateStatus;";
				try {
					// A fresh static-field read on every get.
					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeExpirationDateStatus> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeExpirationDateStatus']/field[@name='PERPETUAL']"
		[Register ("PERPETUAL")]
		public static global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeExpirationDateStatus Perpetual {
			get {
				// Same lookup again, for the PERPETUAL field.
				const string __id = "PERPETUAL.Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeExpirationDateStatus;";
				try {
					var __v = _members.StaticFields.GetObjectValue (__id);
					// The wrapper takes ownership of this local reference, as in the other two
					// properties.
					return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeExpirationDateStatus> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// The member table shared by the static properties and methods; the class reference is
		/// found from the JNI name.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeExpirationDateStatus", typeof (NativeExpirationDateStatus));

		/// <summary>
		/// The new modifier hides the inherited class_ref, so code in this assembly gets this
		/// enum's class handle.
		/// </summary>
		internal static new IntPtr class_ref {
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
			// The class handle the runtime uses during dispatch, taken from the same table.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Internal, because only the runtime creates wrappers, from references returned by Java.
		/// </summary>
		internal NativeExpirationDateStatus (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {} 
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeExpirationDateStatus']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeExpirationDateStatus;", "")]
		public static unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeExpirationDateStatus ValueOf (string name)
		{
			// The name becomes a Java string local reference owned by this method.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				// Java's valueOf throws IllegalArgumentException when no constant has exactly that
				// name, and the exception reaches managed code as a Java exception.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeExpirationDateStatus;", __args);
				// The returned constant's local reference passes to the wrapper.
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeExpirationDateStatus> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Deletes the name reference even when valueOf throws.
				JNIEnv.DeleteLocalRef (native_name);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeExpirationDateStatus']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeExpirationDateStatus;", "")]
		public static unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeExpirationDateStatus[] Values ()
		{
			const string __id = "values.()[Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeExpirationDateStatus;";
			try {
				// A static call with no arguments; Java's values() returns a new array holding
				// every constant in declaration order.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// GetArray builds a managed array whose elements are wrapped as this type, and
				// frees the Java array's local reference.
				return (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeExpirationDateStatus[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeExpirationDateStatus));
			} finally {
			}
		}
	}
}
