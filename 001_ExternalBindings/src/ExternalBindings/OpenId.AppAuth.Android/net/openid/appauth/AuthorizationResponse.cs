using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace OpenId.AppAuth {
	// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth']/class[@name='AuthorizationResponse']"
	[global::Android.Runtime.Register ("net/openid/appauth/AuthorizationResponse", DoNotGenerateAcw=true)]
	public sealed class AuthorizationResponse : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/AuthorizationResponse", typeof (AuthorizationResponse));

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

		internal AuthorizationResponse (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register ("fromIntent", "(Landroid/content/Intent;)Lnet/openid/appauth/AuthorizationResponse;", "")]
		public static unsafe global::OpenId.AppAuth.AuthorizationResponse FromIntent (global::Android.Content.Intent dataIntent)
		{
			const string __id = "fromIntent.(Landroid/content/Intent;)Lnet/openid/appauth/AuthorizationResponse;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((dataIntent == null) ? IntPtr.Zero : ((global::Java.Lang.Object) dataIntent).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.AuthorizationResponse> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (dataIntent);
			}
		}

		[Register ("createTokenExchangeRequest", "(Ljava/util/Map;)Lnet/openid/appauth/TokenRequest;", "")]
		public unsafe global::OpenId.AppAuth.TokenRequest CreateTokenExchangeRequest (global::System.Collections.Generic.IDictionary<string, string> additionalExchangeParameters)
		{
			const string __id = "createTokenExchangeRequest.(Ljava/util/Map;)Lnet/openid/appauth/TokenRequest;";
			IntPtr native_additionalExchangeParameters = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (additionalExchangeParameters);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_additionalExchangeParameters);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.TokenRequest> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_additionalExchangeParameters);
			}
		}
	}
}
