using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Brother.Sdk.Lmprinter {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='PrinterStatus']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/PrinterStatus", DoNotGenerateAcw=true)]
	public sealed class PrinterStatus : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/PrinterStatus", typeof (PrinterStatus));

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

		internal PrinterStatus (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.brother.sdk.lmprinter']/interface[@name='Error']"
	[Register ("com/brother/sdk/lmprinter/Error")]
	public partial interface IError : IJavaObject, IJavaPeerable {
	}
}
