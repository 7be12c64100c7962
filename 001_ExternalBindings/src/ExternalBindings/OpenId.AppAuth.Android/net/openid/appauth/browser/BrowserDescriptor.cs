using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace OpenId.AppAuth.Browser {
	// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='BrowserDescriptor']"
	[global::Android.Runtime.Register ("net/openid/appauth/browser/BrowserDescriptor", DoNotGenerateAcw=true)]
	public sealed class BrowserDescriptor : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/browser/BrowserDescriptor", typeof (BrowserDescriptor));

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

		internal BrowserDescriptor (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='BrowserWhitelist']"
	[global::Android.Runtime.Register ("net/openid/appauth/browser/BrowserWhitelist", DoNotGenerateAcw=true)]
	public sealed class BrowserWhitelist : global::Java.Lang.Object, global::OpenId.AppAuth.Browser.IBrowserMatcher {
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/browser/BrowserWhitelist", typeof (BrowserWhitelist));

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

		internal BrowserWhitelist (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register (".ctor", "([Lnet/openid/appauth/browser/BrowserMatcher;)V", "")]
		public unsafe BrowserWhitelist (params global::OpenId.AppAuth.Browser.IBrowserMatcher[] matchers) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "([Lnet/openid/appauth/browser/BrowserMatcher;)V";

			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			IntPtr native_matchers = JNIEnv.NewArray (matchers);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_matchers);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_matchers);
			}
		}

		[Register ("matches", "(Lnet/openid/appauth/browser/BrowserDescriptor;)Z", "")]
		public unsafe bool Matches (global::OpenId.AppAuth.Browser.BrowserDescriptor descriptor)
		{
			const string __id = "matches.(Lnet/openid/appauth/browser/BrowserDescriptor;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((descriptor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) descriptor).Handle);
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (descriptor);
			}
		}
	}
}
