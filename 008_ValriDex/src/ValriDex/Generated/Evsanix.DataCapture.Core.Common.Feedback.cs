using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Feedback {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.common.feedback']/class[@name='Vibration']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/common/feedback/Vibration", DoNotGenerateAcw=true)]
	public sealed class Vibration : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/common/feedback/Vibration", typeof (Vibration));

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

		internal Vibration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.common.feedback']/class[@name='Vibration']/method[@name='getDefaultVibration' and count(parameter)=0]"
		public static unsafe global::Evsanix.DataCapture.Core.Common.Feedback.Vibration DefaultVibration {
			[Register ("getDefaultVibration", "()Lcom/evsanix/datacapture/core/common/feedback/Vibration;", "")] get {
				const string __id = "getDefaultVibration.()Lcom/evsanix/datacapture/core/common/feedback/Vibration;";
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Feedback.Vibration> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.common.feedback']/class[@name='Sound']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/common/feedback/Sound", DoNotGenerateAcw=true)]
	public sealed class Sound : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/common/feedback/Sound", typeof (Sound));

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

		internal Sound (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
