using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Brother.Sdk.Lmprinter {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='PrinterDriverGenerateResult']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/PrinterDriverGenerateResult", DoNotGenerateAcw=true)]
	public sealed class PrinterDriverGenerateResult : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/PrinterDriverGenerateResult", typeof (PrinterDriverGenerateResult));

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

		internal PrinterDriverGenerateResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='PrinterDriverGenerateResult']/method[@name='getDriver' and count(parameter)=0]"
		public unsafe global::Com.Brother.Sdk.Lmprinter.PrinterDriver Driver {
			[Register ("getDriver", "()Lcom/brother/sdk/lmprinter/PrinterDriver;", "")] get {
				const string __id = "getDriver.()Lcom/brother/sdk/lmprinter/PrinterDriver;";
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterDriver> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='PrinterDriverGenerateResult']/method[@name='getError' and count(parameter)=0]"
		public unsafe global::Com.Brother.Sdk.Lmprinter.OpenChannelError Error {
			[Register ("getError", "()Lcom/brother/sdk/lmprinter/OpenChannelError;", "")] get {
				const string __id = "getError.()Lcom/brother/sdk/lmprinter/OpenChannelError;";
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.OpenChannelError> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
