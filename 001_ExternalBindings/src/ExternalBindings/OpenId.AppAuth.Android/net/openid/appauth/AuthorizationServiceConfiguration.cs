using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace OpenId.AppAuth {
	// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth']/class[@name='AuthorizationServiceConfiguration']"
	[global::Android.Runtime.Register ("net/openid/appauth/AuthorizationServiceConfiguration", DoNotGenerateAcw=true)]
	public partial class AuthorizationServiceConfiguration : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/AuthorizationServiceConfiguration", typeof (AuthorizationServiceConfiguration));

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

		internal AuthorizationServiceConfiguration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath interface reference: path="/api/package[@name='net.openid.appauth']/interface[@name='AuthorizationServiceConfiguration.RetrieveConfigurationCallback']"
		[Register ("net/openid/appauth/AuthorizationServiceConfiguration$RetrieveConfigurationCallback", "", "")]
		public partial interface IRetrieveConfigurationCallback : IJavaObject, IJavaPeerable {
			[Register ("onFetchConfigurationCompleted", "(Lnet/openid/appauth/AuthorizationServiceConfiguration;Lnet/openid/appauth/AuthorizationException;)V", "")]
			void OnFetchConfigurationCompleted (global::OpenId.AppAuth.AuthorizationServiceConfiguration serviceConfiguration, global::OpenId.AppAuth.AuthorizationException ex);
		}

		[Register ("discoveryDoc")]
		public global::OpenId.AppAuth.AuthorizationServiceDiscovery DiscoveryDoc {
			get {
				const string __id = "discoveryDoc.Lnet/openid/appauth/AuthorizationServiceDiscovery;";

				var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.AuthorizationServiceDiscovery> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("fetchFromUrl", "(Landroid/net/Uri;Lnet/openid/appauth/AuthorizationServiceConfiguration$RetrieveConfigurationCallback;)V", "")]
		public static unsafe void FetchFromUrl (global::Android.Net.Uri openIdConnectDiscoveryUri, global::OpenId.AppAuth.AuthorizationServiceConfiguration.IRetrieveConfigurationCallback callback)
		{
			const string __id = "fetchFromUrl.(Landroid/net/Uri;Lnet/openid/appauth/AuthorizationServiceConfiguration$RetrieveConfigurationCallback;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((openIdConnectDiscoveryUri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) openIdConnectDiscoveryUri).Handle);
				__args [1] = new JniArgumentValue ((callback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				GC.KeepAlive (openIdConnectDiscoveryUri);
				GC.KeepAlive (callback);
			}
		}
	}
}
