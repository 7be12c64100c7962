/*
 * Wraps the Java result of a printer status query. The Error and PrinterStatus properties each
 * call a Java getter and wrap the object it returns, so a caller can read both the outcome and the
 * status from one result. Callers only receive it around an existing Java reference and never
 * construct it.
 */
using System;
using System.ComponentModel;
using Android.Runtime;
using Java.Interop;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using Java.Lang;



namespace Com.Brother.Sdk.Lmprinter {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusResult']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/GetStatusResult", DoNotGenerateAcw=true)]
	public sealed class GetStatusResult : global::Java.Lang.Object {
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}


		/// <summary>
		/// Peer table that both getters resolve their "name.signature" id through.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/GetStatusResult", typeof (GetStatusResult));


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
			get {
				return _members.ManagedPeerType;
			}
		}
		
		/// <summary>
		/// The runtime calls this when wrapping a result reference handed back from Java.
		/// </summary>
		internal GetStatusResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusResult']/method[@name='getError' and count(parameter)=0]"
		public unsafe global::Com.Brother.Sdk.Lmprinter.GetStatusError Error {
			[Register ("getError", "()Lcom/brother/sdk/lmprinter/GetStatusError;", "")] get {
				const string __id = "getError.()Lcom/brother/sdk/lmprinter/GetStatusError;";
				try {
					// Wraps the GetStatusError returned by Java. GetObject returns null for a zero
					// handle, so a null Java value reaches .NET as null.
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.GetStatusError> (_members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusResult']/method[@name='getPrinterStatus' and count(parameter)=0]"
		public unsafe global::Com.Brother.Sdk.Lmprinter.PrinterStatus PrinterStatus {
			[Register ("getPrinterStatus", "()Lcom/brother/sdk/lmprinter/PrinterStatus;", "")] get {
				const string __id = "getPrinterStatus.()Lcom/brother/sdk/lmprinter/PrinterStatus;";
				try {
					// Same path as Error: the returned PrinterStatus reference is wrapped, and the
					// wrapper takes ownership of the local reference.
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterStatus> (_members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}
	}
}
