using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Brother.Sdk.Lmprinter {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='OpenChannelError']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/OpenChannelError", DoNotGenerateAcw=true)]
	public sealed class OpenChannelError : global::Java.Lang.Object, global::Com.Brother.Sdk.Lmprinter.IError {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/OpenChannelError", typeof (OpenChannelError));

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

		internal OpenChannelError (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='OpenChannelError']/method[@name='getCode' and count(parameter)=0]"
		public unsafe global::Com.Brother.Sdk.Lmprinter.OpenChannelError.ErrorCode Code {
			[Register ("getCode", "()Lcom/brother/sdk/lmprinter/OpenChannelError$ErrorCode;", "")] get {
				const string __id = "getCode.()Lcom/brother/sdk/lmprinter/OpenChannelError$ErrorCode;";
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.OpenChannelError.ErrorCode> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='OpenChannelError.ErrorCode']"
		[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/OpenChannelError$ErrorCode", DoNotGenerateAcw=true)]
		public sealed class ErrorCode : global::Java.Lang.Enum {
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/OpenChannelError$ErrorCode", typeof (ErrorCode));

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

			internal ErrorCode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='OpenChannelError.ErrorCode']/field[@name='NoError']"
			[Register ("NoError")]
			public static global::Com.Brother.Sdk.Lmprinter.OpenChannelError.ErrorCode NoError {
				get {
					const string __id = "NoError.Lcom/brother/sdk/lmprinter/OpenChannelError$ErrorCode;";
					var __rm = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.OpenChannelError.ErrorCode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}
		}
	}
}
