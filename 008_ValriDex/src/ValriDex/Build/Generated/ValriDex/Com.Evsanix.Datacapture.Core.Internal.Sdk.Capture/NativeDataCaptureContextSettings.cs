/*
 * Lets managed code read and change a Java capture-context settings object through its abstract
 * managed type. Each override looks up the matching Java getter, setter or property method in the
 * shared member table and calls it. Reference arguments are turned into JNI handles before the
 * call, and those handles are deleted or kept valid until the call returns. Reference results
 * arrive as local references, which the returned wrapper then owns.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture
{
	/// <summary>
	/// DoNotGenerateAcw stops the build from generating a Java class for this type, so instances
	/// only wrap Java objects that already exist.
	/// </summary>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextSettings", DoNotGenerateAcw=true)]
	internal class NativeDataCaptureContextSettingsInvoker : NativeDataCaptureContextSettings {

		/// <summary>
		/// The binding runtime calls this with a handle to an existing Java object; transfer says
		/// whether the wrapper takes over that reference.
		/// </summary>
		public NativeDataCaptureContextSettingsInvoker (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}
		
		/// <summary>
		/// One member table for the Java class is shared by all instances and caches the method IDs
		/// it finds from the name-and-signature strings below.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextSettings", typeof (NativeDataCaptureContextSettingsInvoker));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			// Reports the managed type the table was built for, which the runtime uses when it
			// chooses how to dispatch calls.
			get { return _members.ManagedPeerType; }
		}

		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Analytics.NativeAnalyticsSettings AnalyticsSettings {
			[Register ("getAnalyticsSettings", "()Lcom/evsanix/datacapture/core/internal/sdk/analytics/NativeAnalyticsSettings;", "GetGetAnalyticsSettingsHandler")]
			get {
				const string __id = "getAnalyticsSettings.()Lcom/evsanix/datacapture/core/internal/sdk/analytics/NativeAnalyticsSettings;";
				// An abstract-method invocation calls the Java method virtually, so the Java
				// object's own implementation runs; no arguments are passed.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// The result is a local reference; TransferLocalRef hands it to the returned
				// wrapper, and a null Java result gives null.
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Analytics.NativeAnalyticsSettings> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setAnalyticsSettings", "(Lcom/evsanix/datacapture/core/internal/sdk/analytics/NativeAnalyticsSettings;)V", "GetSetAnalyticsSettings_Lcom_evsanix_datacapture_core_internal_sdk_analytics_NativeAnalyticsSettings_Handler")]
			set {
				const string __id = "setAnalyticsSettings.(Lcom/evsanix/datacapture/core/internal/sdk/analytics/NativeAnalyticsSettings;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null value is sent as a zero handle, which Java receives as null.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : value.Handle);
					_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
				} finally {
					// Keeps the managed wrapper reachable until the call returns, so finalization
					// cannot release its Java reference while Java is still using the handle.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		public override unsafe string EnabledCpusBitset {
			[Register ("getEnabledCpusBitset", "()Ljava/lang/String;", "GetGetEnabledCpusBitsetHandler")]
			get {
				const string __id = "getEnabledCpusBitset.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// GetString copies the Java string into a managed string and, because of
				// TransferLocalRef, frees the local reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setEnabledCpusBitset", "(Ljava/lang/String;)V", "GetSetEnabledCpusBitset_Ljava_lang_String_Handler")]
			set {
				const string __id = "setEnabledCpusBitset.(Ljava/lang/String;)V";
				// Creates a Java string local reference that this setter owns and must delete.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
				} finally {
					// Runs even if the Java call throws, so a failed call does not leave an entry
					// behind in the local reference table.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		public override unsafe int NumberOfEngineThreads {
			[Register ("getNumberOfEngineThreads", "()I", "GetGetNumberOfEngineThreadsHandler")]
			get {
				const string __id = "getNumberOfEngineThreads.()I";
				// A primitive result comes straight back, with no reference handling.
				return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			}
			[Register ("setNumberOfEngineThreads", "(I)V", "GetSetNumberOfEngineThreads_IHandler")]
			set {
				const string __id = "setNumberOfEngineThreads.(I)V";
				// A fixed-size argument buffer on the stack, with nothing to free afterwards.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			}
		}

		[Register ("setBoolProperty", "(Ljava/lang/String;Z)V", "GetSetBoolProperty_Ljava_lang_String_ZHandler")]
		public override unsafe void SetBoolProperty (string p0, bool p1)
		{
			// The key string becomes a local reference owned here; the bool goes by value.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeAbstractVoidMethod ("setBoolProperty.(Ljava/lang/String;Z)V", this, __args);
			} finally {
				// Frees the key reference whether or not the Java call succeeded.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("setFloatProperty", "(Ljava/lang/String;F)V", "GetSetFloatProperty_Ljava_lang_String_FHandler")]
		public override unsafe void SetFloatProperty (string p0, float p1)
		{
			// Same pattern as SetBoolProperty, with a float value.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeAbstractVoidMethod ("setFloatProperty.(Ljava/lang/String;F)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("setIntProperty", "(Ljava/lang/String;I)V", "GetSetIntProperty_Ljava_lang_String_IHandler")]
		public override unsafe void SetIntProperty (string p0, int p1)
		{
			// Same pattern again, with the int passed by value.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeAbstractVoidMethod ("setIntProperty.(Ljava/lang/String;I)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("setStringProperty", "(Ljava/lang/String;Ljava/lang/String;)V", "GetSetStringProperty_Ljava_lang_String_Ljava_lang_String_Handler")]
		public override unsafe void SetStringProperty (string p0, string p1)
		{
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// Both strings are converted before the try block; the finally then deletes each of
			// them once the call ends.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (native_p1);
				_members.InstanceMethods.InvokeAbstractVoidMethod ("setStringProperty.(Ljava/lang/String;Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

	}
}
