using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Source {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.source']/interface[@name='FrameSource']"
	[Register ("com/evsanix/datacapture/core/source/FrameSource", "", "")]
	public partial interface IFrameSource : IJavaObject, IJavaPeerable {
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.source']/interface[@name='FrameSourceListener']"
	[Register ("com/evsanix/datacapture/core/source/FrameSourceListener", "", "")]
	public partial interface IFrameSourceListener : IJavaObject, IJavaPeerable {
		[Register ("onFrameOutput", "(Lcom/evsanix/datacapture/core/source/FrameSource;Lcom/evsanix/datacapture/core/data/FrameData;)V", "")]
		void OnFrameOutput (global::Evsanix.DataCapture.Core.Source.IFrameSource source, global::Evsanix.DataCapture.Core.Data.IFrameData frameData);

		[Register ("onObservationStarted", "(Lcom/evsanix/datacapture/core/source/FrameSource;)V", "")]
		void OnObservationStarted (global::Evsanix.DataCapture.Core.Source.IFrameSource source);

		[Register ("onObservationStopped", "(Lcom/evsanix/datacapture/core/source/FrameSource;)V", "")]
		void OnObservationStopped (global::Evsanix.DataCapture.Core.Source.IFrameSource source);

		[Register ("onStateChanged", "(Lcom/evsanix/datacapture/core/source/FrameSource;Lcom/evsanix/datacapture/core/source/FrameSourceState;)V", "")]
		void OnStateChanged (global::Evsanix.DataCapture.Core.Source.IFrameSource source, global::Evsanix.DataCapture.Core.Source.FrameSourceState newState);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.source']/interface[@name='TorchListener']"
	[Register ("com/evsanix/datacapture/core/source/TorchListener", "", "")]
	public partial interface ITorchListener : IJavaObject, IJavaPeerable {
		[Register ("onTorchStateChanged", "(Lcom/evsanix/datacapture/core/source/TorchState;)V", "")]
		void OnTorchStateChanged (global::Evsanix.DataCapture.Core.Source.TorchState state);

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.source']/class[@name='TorchState']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/source/TorchState", DoNotGenerateAcw=true)]
	public sealed class TorchState : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/source/TorchState", typeof (TorchState));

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

		internal TorchState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.source']/class[@name='VideoResolution']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/source/VideoResolution", DoNotGenerateAcw=true)]
	public sealed class VideoResolution : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/source/VideoResolution", typeof (VideoResolution));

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

		internal VideoResolution (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
