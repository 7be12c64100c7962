using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace OpenId.AppAuth {
	// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth']/class[@name='AuthorizationService']"
	[global::Android.Runtime.Register ("net/openid/appauth/AuthorizationService", DoNotGenerateAcw=true)]
	public partial class AuthorizationService : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/AuthorizationService", typeof (AuthorizationService));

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

		internal AuthorizationService (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath interface reference: path="/api/package[@name='net.openid.appauth']/interface[@name='AuthorizationService.TokenResponseCallback']"
		[Register ("net/openid/appauth/AuthorizationService$TokenResponseCallback", "", "")]
		public partial interface ITokenResponseCallback : IJavaObject, IJavaPeerable {
			[Register ("onTokenRequestCompleted", "(Lnet/openid/appauth/TokenResponse;Lnet/openid/appauth/AuthorizationException;)V", "")]
			void OnTokenRequestCompleted (global::OpenId.AppAuth.TokenResponse response, global::OpenId.AppAuth.AuthorizationException ex);
		}

		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe AuthorizationService (global::Android.Content.Context context) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Landroid/content/Context;)V";

			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				GC.KeepAlive (context);
			}
		}

		[Register (".ctor", "(Landroid/content/Context;Lnet/openid/appauth/AppAuthConfiguration;)V", "")]
		public unsafe AuthorizationService (global::Android.Content.Context context, global::OpenId.AppAuth.AppAuthConfiguration clientConfiguration) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Landroid/content/Context;Lnet/openid/appauth/AppAuthConfiguration;)V";

			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue ((clientConfiguration == null) ? IntPtr.Zero : ((global::Java.Lang.Object) clientConfiguration).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				GC.KeepAlive (context);
				GC.KeepAlive (clientConfiguration);
			}
		}

		[Register ("getAuthorizationRequestIntent", "(Lnet/openid/appauth/AuthorizationRequest;)Landroid/content/Intent;", "")]
		public unsafe global::Android.Content.Intent GetAuthorizationRequestIntent (global::OpenId.AppAuth.AuthorizationRequest request)
		{
			const string __id = "getAuthorizationRequestIntent.(Lnet/openid/appauth/AuthorizationRequest;)Landroid/content/Intent;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : ((global::Java.Lang.Object) request).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (request);
			}
		}

		[Register ("getEndSessionRequestIntent", "(Lnet/openid/appauth/EndSessionRequest;)Landroid/content/Intent;", "")]
		public unsafe global::Android.Content.Intent GetEndSessionRequestIntent (global::OpenId.AppAuth.EndSessionRequest request)
		{
			const string __id = "getEndSessionRequestIntent.(Lnet/openid/appauth/EndSessionRequest;)Landroid/content/Intent;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : ((global::Java.Lang.Object) request).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (request);
			}
		}

		[Register ("performTokenRequest", "(Lnet/openid/appauth/TokenRequest;Lnet/openid/appauth/ClientAuthentication;Lnet/openid/appauth/AuthorizationService$TokenResponseCallback;)V", "")]
		public unsafe void PerformTokenRequest (global::OpenId.AppAuth.TokenRequest request, global::OpenId.AppAuth.IClientAuthentication clientAuthentication, global::OpenId.AppAuth.AuthorizationService.ITokenResponseCallback callback)
		{
			const string __id = "performTokenRequest.(Lnet/openid/appauth/TokenRequest;Lnet/openid/appauth/ClientAuthentication;Lnet/openid/appauth/AuthorizationService$TokenResponseCallback;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : ((global::Java.Lang.Object) request).Handle);
				__args [1] = new JniArgumentValue ((clientAuthentication == null) ? IntPtr.Zero : ((global::Java.Lang.Object) clientAuthentication).Handle);
				__args [2] = new JniArgumentValue ((callback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (request);
				GC.KeepAlive (clientAuthentication);
				GC.KeepAlive (callback);
			}
		}
	}
}
