using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Barcode.Feedback {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.feedback']/class[@name='BarcodeCaptureFeedback']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/feedback/BarcodeCaptureFeedback", DoNotGenerateAcw=true)]
	public sealed class BarcodeCaptureFeedback : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/feedback/BarcodeCaptureFeedback", typeof (BarcodeCaptureFeedback));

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

		internal BarcodeCaptureFeedback (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.feedback']/class[@name='BarcodeCaptureFeedback']/method[@name='getSuccess' and count(parameter)=0]"
		public unsafe global::Evsanix.DataCapture.Core.Common.Feedback.Feedback Success {
			[Register ("getSuccess", "()Lcom/evsanix/datacapture/core/common/feedback/Feedback;", "")] get {
				const string __id = "getSuccess.()Lcom/evsanix/datacapture/core/common/feedback/Feedback;";
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Feedback.Feedback> (_members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.feedback']/class[@name='BarcodeCaptureFeedback']/method[@name='setSuccess' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.core.common.feedback.Feedback']]"
			[Register ("setSuccess", "(Lcom/evsanix/datacapture/core/common/feedback/Feedback;)V", "")] set {
				const string __id = "setSuccess.(Lcom/evsanix/datacapture/core/common/feedback/Feedback;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}
	}
}
