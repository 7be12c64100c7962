using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Brother.Sdk.Lmprinter {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='PrinterDriverGenerator']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/PrinterDriverGenerator", DoNotGenerateAcw=true)]
	public sealed class PrinterDriverGenerator : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/PrinterDriverGenerator", typeof (PrinterDriverGenerator));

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

		internal PrinterDriverGenerator (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='PrinterDriverGenerator']/method[@name='openChannel' and count(parameter)=1 and parameter[1][@type='com.brother.sdk.lmprinter.Channel']]"
		[Register ("openChannel", "(Lcom/brother/sdk/lmprinter/Channel;)Lcom/brother/sdk/lmprinter/PrinterDriverGenerateResult;", "")]
		public static unsafe global::Com.Brother.Sdk.Lmprinter.PrinterDriverGenerateResult OpenChannel (global::Com.Brother.Sdk.Lmprinter.Channel? channel)
		{
			const string __id = "openChannel.(Lcom/brother/sdk/lmprinter/Channel;)Lcom/brother/sdk/lmprinter/PrinterDriverGenerateResult;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((channel == null) ? IntPtr.Zero : ((global::Java.Lang.Object) channel).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterDriverGenerateResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (channel);
			}
		}
	}
}
