/*
 * Lets managed code call a Java instance of the abstract NativeBarcodeCaptureSettings class by
 * wrapping its handle. Each override packs its arguments into a stack-allocated JNI argument array
 * and calls through the shared _members table, keyed by the Java method name and signature. Java
 * objects are passed as raw handles, or a zero handle for null, and are kept reachable with
 * GC.KeepAlive until the call returns. Strings become temporary Java local references that are
 * deleted afterwards. Object results are wrapped with TransferLocalRef, so the new managed wrapper
 * owns the returned reference.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSettings']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSettings", DoNotGenerateAcw=true)]
	internal class NativeBarcodeCaptureSettingsInvoker : global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeBarcodeCaptureSettings {

		/// <summary>
		/// The runtime calls this with an existing Java handle. Both the handle and the transfer
		/// mode go straight to the base constructor, and transfer decides whether this wrapper
		/// takes over the reference or leaves it with the caller.
		/// </summary>
		public NativeBarcodeCaptureSettingsInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// This is the single static lookup table for the Java class. Every member below resolves
		/// its Java method through it by a "name.signature" key, so a mistyped name or signature
		/// fails only when that member is first called.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSettings", typeof (NativeBarcodeCaptureSettingsInvoker));

		/// <summary>
		/// Gives the Java.Lang.Object base the table above, so JNI calls made on this instance use
		/// it.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ManagedPeerType is the type passed to _members above, which is this invoker type rather
		/// than the abstract base.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Neither accessor checks the range: any int, including zero or a negative value, goes to
		/// Java unchanged. The getter passes a null argument array because the Java getter takes no
		/// parameters.
		/// </summary>
		public override unsafe int CodeDuplicateFilterMilliseconds {
			[global::Android.Runtime.Register ("getCodeDuplicateFilterMilliseconds", "()I", "GetGetCodeDuplicateFilterMillisecondsHandler")] get {
				return _members.InstanceMethods.InvokeAbstractInt32Method ("getCodeDuplicateFilterMilliseconds.()I", this, null);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSettings']/method[@name='setCodeDuplicateFilterMilliseconds' and count(parameter)=1 and parameter[1][@type='int']]"
			[global::Android.Runtime.Register ("setCodeDuplicateFilterMilliseconds", "(I)V", "GetSetCodeDuplicateFilterMilliseconds_IHandler")] set {
				// The one-slot argument array lives on the stack only for this call, so it needs
				// no freeing and is never shared between calls.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeAbstractVoidMethod ("setCodeDuplicateFilterMilliseconds.(I)V", this, __args);
			}
		}

		/// <summary>
		/// The returned local reference is wrapped with TransferLocalRef, so the managed EnumSet
		/// takes ownership and the raw reference must not be deleted elsewhere. A null Java result
		/// gives a null wrapper.
		/// </summary>
		public override unsafe global::Java.Util.EnumSet EnabledCompositeTypesBits {
			[global::Android.Runtime.Register ("getEnabledCompositeTypesBits", "()Ljava/util/EnumSet;", "GetGetEnabledCompositeTypesBitsHandler")] get {
				return global::Java.Lang.Object.GetObject<global::Java.Util.EnumSet> (_members.InstanceMethods.InvokeAbstractObjectMethod ("getEnabledCompositeTypesBits.()Ljava/util/EnumSet;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSettings']/method[@name='setEnabledCompositeTypesBits' and count(parameter)=1 and parameter[1][@type='java.util.EnumSet']]"
			[global::Android.Runtime.Register ("setEnabledCompositeTypesBits", "(Ljava/util/EnumSet;)V", "GetSetEnabledCompositeTypesBits_Ljava_util_EnumSet_Handler")] set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Null is sent as a zero handle, which Java sees as null. Otherwise the
					// wrapper's own handle is passed, so Java receives the same set object, not a
					// copy.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeAbstractVoidMethod ("setEnabledCompositeTypesBits.(Ljava/util/EnumSet;)V", this, __args);
				} finally {
					// Keeps the managed EnumSet reachable until the Java call has finished.
					// Without this, the wrapper could be collected mid-call and its finalizer
					// could release the handle Java is still using.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Only a getter is mapped here. Each read returns a managed wrapper over the local
		/// reference Java returns.
		/// </summary>
		public override unsafe global::Java.Util.HashSet EnabledSymbologies {
			[global::Android.Runtime.Register ("getEnabledSymbologies", "()Ljava/util/HashSet;", "GetGetEnabledSymbologiesHandler")] get {
				return global::Java.Lang.Object.GetObject<global::Java.Util.HashSet> (_members.InstanceMethods.InvokeAbstractObjectMethod ("getEnabledSymbologies.()Ljava/util/HashSet;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// This follows the same pattern as EnabledCompositeTypesBits, but carries a
		/// NativeLocationSelection object. Assigning null sends a Java null.
		/// </summary>
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Area.NativeLocationSelection LocationSelection {
			[global::Android.Runtime.Register ("getLocationSelection", "()Lcom/evsanix/datacapture/core/internal/sdk/area/NativeLocationSelection;", "GetGetLocationSelectionHandler")] get {
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Area.NativeLocationSelection> (_members.InstanceMethods.InvokeAbstractObjectMethod ("getLocationSelection.()Lcom/evsanix/datacapture/core/internal/sdk/area/NativeLocationSelection;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSettings']/method[@name='setLocationSelection' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.core.internal.sdk.area.NativeLocationSelection']]"
			[global::Android.Runtime.Register ("setLocationSelection", "(Lcom/evsanix/datacapture/core/internal/sdk/area/NativeLocationSelection;)V", "GetSetLocationSelection_Lcom_evsanix_datacapture_core_internal_sdk_area_NativeLocationSelection_Handler")] set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeAbstractVoidMethod ("setLocationSelection.(Lcom/evsanix/datacapture/core/internal/sdk/area/NativeLocationSelection;)V", this, __args);
				} finally {
					global::System.GC.KeepAlive (value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSettings']/method[@name='enableSymbologies' and count(parameter)=1 and parameter[1][@type='java.util.HashSet']]"
		[global::Android.Runtime.Register ("enableSymbologies", "(Ljava/util/HashSet;)V", "GetEnableSymbologies_Ljava_util_HashSet_Handler")]
		public override unsafe void EnableSymbologies (global::Java.Util.HashSet? p0)
		{
			// The set's handle crosses as-is, and its contents are neither inspected nor converted
			// on the managed side. The finally block keeps p0 alive through the call.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod ("enableSymbologies.(Ljava/util/HashSet;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSettings']/method[@name='enableSymbologiesForCompositeTypes' and count(parameter)=1 and parameter[1][@type='java.util.EnumSet']]"
		[global::Android.Runtime.Register ("enableSymbologiesForCompositeTypes", "(Ljava/util/EnumSet;)V", "GetEnableSymbologiesForCompositeTypes_Ljava_util_EnumSet_Handler")]
		public override unsafe void EnableSymbologiesForCompositeTypes (global::Java.Util.EnumSet? p0)
		{
			// Marshaling matches EnableSymbologies, except the argument is an EnumSet.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod ("enableSymbologiesForCompositeTypes.(Ljava/util/EnumSet;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSettings']/method[@name='getProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getProperty", "(Ljava/lang/String;)I", "GetGetProperty_Ljava_lang_String_Handler")]
		public override unsafe int GetProperty (string? p0)
		{
			// Copies the managed string into a new Java string local reference. A null p0 gives a
			// zero handle, which reaches Java as null.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// The Java int is returned directly, and the key is neither mapped nor validated
				// here.
				return _members.InstanceMethods.InvokeAbstractInt32Method ("getProperty.(Ljava/lang/String;)I", this, __args);
			} finally {
				// Deleting in finally frees the local reference even when the Java call throws.
				// Local references are a limited per-thread resource, so one left behind per call
				// would pile up in a loop.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSettings']/method[@name='getSymbologySettings' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.barcode.data.Symbology']]"
		[global::Android.Runtime.Register ("getSymbologySettings", "(Lcom/evsanix/datacapture/barcode/data/Symbology;)Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeSymbologySettings;", "GetGetSymbologySettings_Lcom_evsanix_datacapture_barcode_data_Symbology_Handler")]
		public override unsafe global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings? GetSymbologySettings (global::Evsanix.DataCapture.Barcode.Data.Symbology p0)
		{
			// p0 is a managed Symbology wrapper, so Java receives its object handle, and null
			// becomes a Java null.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				JniObjectReference __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getSymbologySettings.(Lcom/evsanix/datacapture/barcode/data/Symbology;)Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeSymbologySettings;", this, __args);
				// The returned local reference is taken over by the new NativeSymbologySettings
				// wrapper through TransferLocalRef.
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSettings']/method[@name='setProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("setProperty", "(Ljava/lang/String;I)V", "GetSetProperty_Ljava_lang_String_IHandler")]
		public override unsafe void SetProperty (string? p0, int p1)
		{
			// String handling matches GetProperty: a temporary Java string fills the first slot
			// and is deleted in finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				// The int goes by value in the second slot, following the order of the
				// (Ljava/lang/String;I)V signature.
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeAbstractVoidMethod ("setProperty.(Ljava/lang/String;I)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSettings']/method[@name='setSymbologyEnabled' and count(parameter)=2 and parameter[1][@type='com.evsanix.datacapture.barcode.data.Symbology'] and parameter[2][@type='boolean']]"
		[global::Android.Runtime.Register ("setSymbologyEnabled", "(Lcom/evsanix/datacapture/barcode/data/Symbology;Z)V", "GetSetSymbologyEnabled_Lcom_evsanix_datacapture_barcode_data_Symbology_ZHandler")]
		public override unsafe void SetSymbologyEnabled (global::Evsanix.DataCapture.Barcode.Data.Symbology p0, bool p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// The Symbology handle fills slot 0 and the bool slot 1, matching the
				// (Lcom/evsanix/datacapture/barcode/data/Symbology;Z)V signature. Swapping the
				// slots would pass values of the wrong JNI type.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeAbstractVoidMethod ("setSymbologyEnabled.(Lcom/evsanix/datacapture/barcode/data/Symbology;Z)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

	}
}
