using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace OpenId.AppAuth {
	// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth']/class[@name='AuthorizationRequest']"
	[global::Android.Runtime.Register ("net/openid/appauth/AuthorizationRequest", DoNotGenerateAcw=true)]
	public sealed class AuthorizationRequest : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/AuthorizationRequest", typeof (AuthorizationRequest));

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

		internal AuthorizationRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth']/class[@name='AuthorizationRequest.Builder']"
		[global::Android.Runtime.Register ("net/openid/appauth/AuthorizationRequest$Builder", DoNotGenerateAcw=true)]
		public sealed class Builder : global::Java.Lang.Object {
			static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/AuthorizationRequest$Builder", typeof (Builder));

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

			internal Builder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			[Register (".ctor", "(Lnet/openid/appauth/AuthorizationServiceConfiguration;Ljava/lang/String;Ljava/lang/String;Landroid/net/Uri;)V", "")]
			public unsafe Builder (global::OpenId.AppAuth.AuthorizationServiceConfiguration configuration, string clientId, string responseType, global::Android.Net.Uri redirectUri) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				const string __id = "(Lnet/openid/appauth/AuthorizationServiceConfiguration;Ljava/lang/String;Ljava/lang/String;Landroid/net/Uri;)V";

				if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
					return;

				IntPtr native_clientId = JNIEnv.NewString (clientId);
				IntPtr native_responseType = JNIEnv.NewString (responseType);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [4];
					__args [0] = new JniArgumentValue ((configuration == null) ? IntPtr.Zero : ((global::Java.Lang.Object) configuration).Handle);
					__args [1] = new JniArgumentValue (native_clientId);
					__args [2] = new JniArgumentValue (native_responseType);
					__args [3] = new JniArgumentValue ((redirectUri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) redirectUri).Handle);
					var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
					SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
				} finally {
					GC.KeepAlive (configuration);
					JNIEnv.DeleteLocalRef (native_clientId);
					JNIEnv.DeleteLocalRef (native_responseType);
					GC.KeepAlive (redirectUri);
				}
			}

			[Register ("setScope", "(Ljava/lang/String;)Lnet/openid/appauth/AuthorizationRequest$Builder;", "")]
			public unsafe global::OpenId.AppAuth.AuthorizationRequest.Builder SetScope (string scope)
			{
				const string __id = "setScope.(Ljava/lang/String;)Lnet/openid/appauth/AuthorizationRequest$Builder;";
				IntPtr native_scope = JNIEnv.NewString (scope);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_scope);
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.AuthorizationRequest.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_scope);
				}
			}

			[Register ("build", "()Lnet/openid/appauth/AuthorizationRequest;", "")]
			public unsafe global::OpenId.AppAuth.AuthorizationRequest Build ()
			{
				const string __id = "build.()Lnet/openid/appauth/AuthorizationRequest;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.AuthorizationRequest> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth']/class[@name='ResponseTypeValues']"
	[global::Android.Runtime.Register ("net/openid/appauth/ResponseTypeValues", DoNotGenerateAcw=true)]
	public sealed class ResponseTypeValues : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/ResponseTypeValues", typeof (ResponseTypeValues));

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

		internal ResponseTypeValues (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register ("CODE")]
		public static string Code {
			get {
				const string __id = "CODE.Ljava/lang/String;";

				var __v = _members.StaticFields.GetObjectValue (__id);
				return JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth']/class[@name='EndSessionRequest']"
	[global::Android.Runtime.Register ("net/openid/appauth/EndSessionRequest", DoNotGenerateAcw=true)]
	public sealed class EndSessionRequest : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/EndSessionRequest", typeof (EndSessionRequest));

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

		internal EndSessionRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register (".ctor", "(Lnet/openid/appauth/AuthorizationServiceConfiguration;Ljava/lang/String;Landroid/net/Uri;)V", "")]
		public unsafe EndSessionRequest (global::OpenId.AppAuth.AuthorizationServiceConfiguration configuration, string idTokenHint, global::Android.Net.Uri postLogoutRedirectUri) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Lnet/openid/appauth/AuthorizationServiceConfiguration;Ljava/lang/String;Landroid/net/Uri;)V";

			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			IntPtr native_idTokenHint = JNIEnv.NewString (idTokenHint);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((configuration == null) ? IntPtr.Zero : ((global::Java.Lang.Object) configuration).Handle);
				__args [1] = new JniArgumentValue (native_idTokenHint);
				__args [2] = new JniArgumentValue ((postLogoutRedirectUri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) postLogoutRedirectUri).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				GC.KeepAlive (configuration);
				JNIEnv.DeleteLocalRef (native_idTokenHint);
				GC.KeepAlive (postLogoutRedirectUri);
			}
		}
	}
}
