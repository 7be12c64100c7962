using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeDataCaptureContext']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext", DoNotGenerateAcw=true)]
	public abstract class NativeDataCaptureContext : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext", typeof (NativeDataCaptureContext));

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

		protected NativeDataCaptureContext (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeFrameOfReference FrameOfReference {
			[global::Android.Runtime.Register ("getFrameOfReference", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeFrameOfReference;", "GetGetFrameOfReferenceHandler")]
			get;
		}

		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Module.Source.NativeFrameSource FrameSource {
			[global::Android.Runtime.Register ("getFrameSource", "()Lcom/evsanix/datacapture/core/internal/module/source/NativeFrameSource;", "GetGetFrameSourceHandler")]
			get;
		}

		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeLicenseInfo LicenseInfo {
			[global::Android.Runtime.Register ("getLicenseInfo", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeLicenseInfo;", "GetGetLicenseInfoHandler")]
			get;
		}

		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Module.Capture.NativeRecognitionContextSettings Settings {
			[global::Android.Runtime.Register ("getSettings", "()Lcom/evsanix/datacapture/core/internal/module/capture/NativeRecognitionContextSettings;", "GetGetSettingsHandler")]
			get;
		}

		[global::Android.Runtime.Register ("addFrameListenerAsync", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextFrameListener;)V", "GetAddFrameListenerAsync_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContextFrameListener_Handler")]
		public abstract void AddFrameListenerAsync (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener? p0);

		[global::Android.Runtime.Register ("addListenerAsync", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextListener;I)V", "GetAddListenerAsync_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContextListener_IHandler")]
		public abstract void AddListenerAsync (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextListener? p0, int p1);

		[global::Android.Runtime.Register ("addModeAsyncWrapped", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;", "GetAddModeAsyncWrapped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureMode_Handler")]
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture? AddModeAsyncWrapped (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode? p0);

		[global::Android.Runtime.Register ("applySettings", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextSettings;)V", "GetApplySettings_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContextSettings_Handler")]
		public abstract void ApplySettings (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings? p0);

		[global::Android.Runtime.Register ("disposeAsync", "()V", "GetDisposeAsyncHandler")]
		public abstract void DisposeAsync ();

		[global::Android.Runtime.Register ("getFeatureAvailability", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeLicensedFeature;)Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeFeatureAvailability;", "GetGetFeatureAvailability_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeLicensedFeature_Handler")]
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeFeatureAvailability? GetFeatureAvailability (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeLicensedFeature? p0);

		[global::Android.Runtime.Register ("removeAllModesAsyncWrapped", "()Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;", "GetRemoveAllModesAsyncWrappedHandler")]
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture? RemoveAllModesAsyncWrapped ();

		[global::Android.Runtime.Register ("removeFrameListenerAsync", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextFrameListener;)V", "GetRemoveFrameListenerAsync_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContextFrameListener_Handler")]
		public abstract void RemoveFrameListenerAsync (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextFrameListener? p0);

		[global::Android.Runtime.Register ("removeListenerAsync", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextListener;)V", "GetRemoveListenerAsync_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContextListener_Handler")]
		public abstract void RemoveListenerAsync (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextListener? p0);

		[global::Android.Runtime.Register ("removeModeAsyncWrapped", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;", "GetRemoveModeAsyncWrapped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureMode_Handler")]
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture? RemoveModeAsyncWrapped (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode? p0);

		[global::Android.Runtime.Register ("setFrameOfReferenceViewSizeAndOrientation", "(Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;FI)V", "GetSetFrameOfReferenceViewSizeAndOrientation_Lcom_evsanix_datacapture_core_common_geometry_SizeWithUnit_FIHandler")]
		public abstract void SetFrameOfReferenceViewSizeAndOrientation (global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithUnit p0, float p1, int p2);

		[global::Android.Runtime.Register ("setFrameSourceAsyncWrapped", "(Lcom/evsanix/datacapture/core/internal/module/source/NativeFrameSource;)Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture;", "GetSetFrameSourceAsyncWrapped_Lcom_evsanix_datacapture_core_internal_module_source_NativeFrameSource_Handler")]
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture? SetFrameSourceAsyncWrapped (global::Com.Evsanix.Datacapture.Core.Internal.Module.Source.NativeFrameSource? p0);
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeDataCaptureContextListener']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextListener", DoNotGenerateAcw=true)]
	public abstract class NativeDataCaptureContextListener : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextListener", typeof (NativeDataCaptureContextListener));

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

		protected NativeDataCaptureContextListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register ("onFrameSourceChanged", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/module/source/NativeFrameSource;)V", "GetOnFrameSourceChanged_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_module_source_NativeFrameSource_Handler")]
		public abstract void OnFrameSourceChanged (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0, global::Com.Evsanix.Datacapture.Core.Internal.Module.Source.NativeFrameSource? p1);

		[global::Android.Runtime.Register ("onModeAdded", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)V", "GetOnModeAdded_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureMode_Handler")]
		public abstract void OnModeAdded (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0, global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode? p1);

		[global::Android.Runtime.Register ("onModeRemoved", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)V", "GetOnModeRemoved_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureMode_Handler")]
		public abstract void OnModeRemoved (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0, global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode? p1);

		[global::Android.Runtime.Register ("onObservationStarted", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", "GetOnObservationStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler")]
		public abstract void OnObservationStarted (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0);

		[global::Android.Runtime.Register ("onObservationStopped", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", "GetOnObservationStopped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler")]
		public abstract void OnObservationStopped (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0);

		[global::Android.Runtime.Register ("onStatusChanged", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/sdk/common/NativeContextStatus;)V", "GetOnStatusChanged_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_common_NativeContextStatus_Handler")]
		public abstract void OnStatusChanged (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0, global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.NativeContextStatus? p1);
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeLicensedFeature']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeLicensedFeature", DoNotGenerateAcw=true)]
	public sealed class NativeLicensedFeature : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeLicensedFeature", typeof (NativeLicensedFeature));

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

		internal NativeLicensedFeature (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeFeatureAvailability']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeFeatureAvailability", DoNotGenerateAcw=true)]
	public sealed class NativeFeatureAvailability : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeFeatureAvailability", typeof (NativeFeatureAvailability));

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

		internal NativeFeatureAvailability (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeLicenseInfo']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeLicenseInfo", DoNotGenerateAcw=true)]
	public sealed class NativeLicenseInfo : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeLicenseInfo", typeof (NativeLicenseInfo));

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

		internal NativeLicenseInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeFrameOfReference']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeFrameOfReference", DoNotGenerateAcw=true)]
	public sealed class NativeFrameOfReference : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeFrameOfReference", typeof (NativeFrameOfReference));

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

		internal NativeFrameOfReference (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.capture']/class[@name='NativeFeedback']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeFeedback", DoNotGenerateAcw=true)]
	public sealed class NativeFeedback : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeFeedback", typeof (NativeFeedback));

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

		internal NativeFeedback (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
