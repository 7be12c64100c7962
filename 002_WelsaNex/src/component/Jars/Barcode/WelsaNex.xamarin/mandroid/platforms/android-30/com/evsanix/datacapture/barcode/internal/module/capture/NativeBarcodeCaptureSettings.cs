using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSettings']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSettings", DoNotGenerateAcw=true)]
	public abstract class NativeBarcodeCaptureSettings : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSettings", typeof (NativeBarcodeCaptureSettings));

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected NativeBarcodeCaptureSettings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		public abstract int CodeDuplicateFilterMilliseconds {
			[global::Android.Runtime.Register ("getCodeDuplicateFilterMilliseconds", "()I", "GetGetCodeDuplicateFilterMillisecondsHandler")]
			get;
			[global::Android.Runtime.Register ("setCodeDuplicateFilterMilliseconds", "(I)V", "GetSetCodeDuplicateFilterMilliseconds_IHandler")]
			set;
		}

		public abstract global::Java.Util.EnumSet EnabledCompositeTypesBits {
			[global::Android.Runtime.Register ("getEnabledCompositeTypesBits", "()Ljava/util/EnumSet;", "GetGetEnabledCompositeTypesBitsHandler")]
			get;
			[global::Android.Runtime.Register ("setEnabledCompositeTypesBits", "(Ljava/util/EnumSet;)V", "GetSetEnabledCompositeTypesBits_Ljava_util_EnumSet_Handler")]
			set;
		}

		public abstract global::Java.Util.HashSet EnabledSymbologies {
			[global::Android.Runtime.Register ("getEnabledSymbologies", "()Ljava/util/HashSet;", "GetGetEnabledSymbologiesHandler")]
			get;
		}

		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Area.NativeLocationSelection LocationSelection {
			[global::Android.Runtime.Register ("getLocationSelection", "()Lcom/evsanix/datacapture/core/internal/sdk/area/NativeLocationSelection;", "GetGetLocationSelectionHandler")]
			get;
			[global::Android.Runtime.Register ("setLocationSelection", "(Lcom/evsanix/datacapture/core/internal/sdk/area/NativeLocationSelection;)V", "GetSetLocationSelection_Lcom_evsanix_datacapture_core_internal_sdk_area_NativeLocationSelection_Handler")]
			set;
		}

		[global::Android.Runtime.Register ("enableSymbologies", "(Ljava/util/HashSet;)V", "GetEnableSymbologies_Ljava_util_HashSet_Handler")]
		public abstract void EnableSymbologies (global::Java.Util.HashSet? p0);

		[global::Android.Runtime.Register ("enableSymbologiesForCompositeTypes", "(Ljava/util/EnumSet;)V", "GetEnableSymbologiesForCompositeTypes_Ljava_util_EnumSet_Handler")]
		public abstract void EnableSymbologiesForCompositeTypes (global::Java.Util.EnumSet? p0);

		[global::Android.Runtime.Register ("getProperty", "(Ljava/lang/String;)I", "GetGetProperty_Ljava_lang_String_Handler")]
		public abstract int GetProperty (string? p0);

		[global::Android.Runtime.Register ("getSymbologySettings", "(Lcom/evsanix/datacapture/barcode/data/Symbology;)Lcom/evsanix/datacapture/barcode/internal/module/capture/NativeSymbologySettings;", "GetGetSymbologySettings_Lcom_evsanix_datacapture_barcode_data_Symbology_Handler")]
		public abstract global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings? GetSymbologySettings (global::Evsanix.DataCapture.Barcode.Data.Symbology p0);

		[global::Android.Runtime.Register ("setProperty", "(Ljava/lang/String;I)V", "GetSetProperty_Ljava_lang_String_IHandler")]
		public abstract void SetProperty (string? p0, int p1);

		[global::Android.Runtime.Register ("setSymbologyEnabled", "(Lcom/evsanix/datacapture/barcode/data/Symbology;Z)V", "GetSetSymbologyEnabled_Lcom_evsanix_datacapture_barcode_data_Symbology_ZHandler")]
		public abstract void SetSymbologyEnabled (global::Evsanix.DataCapture.Barcode.Data.Symbology p0, bool p1);
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeBarcodeCaptureSession']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSession", DoNotGenerateAcw=true)]
	public sealed class NativeBarcodeCaptureSession : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/internal/module/capture/NativeBarcodeCaptureSession", typeof (NativeBarcodeCaptureSession));

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal NativeBarcodeCaptureSession (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
