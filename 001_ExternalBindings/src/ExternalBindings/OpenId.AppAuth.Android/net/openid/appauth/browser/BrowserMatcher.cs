/*
 * Binds a Java interface that tests one browser descriptor and returns a bool, in both directions.
 * IBrowserMatcherInvoker wraps a Java implementation and calls its matches method through a JNI
 * method ID that is cached on first use. n_Matches_... takes calls from Java into a managed
 * implementation, and its handler method lazily creates and caches the delegate for that path. The
 * invoker checks the handle's type before the base constructor takes it, and it owns a global
 * class reference that Dispose releases.
 */
using System;

using Android.Runtime;

namespace OpenId.AppAuth.Browser {
	// Metadata.xml XPath interface reference: path="/api/package[@name='net.openid.appauth.browser']/interface[@name='BrowserMatcher']"
	[Register ("net/openid/appauth/browser/BrowserMatcher", "", "OpenId.AppAuth.Browser.IBrowserMatcherInvoker")]
	public interface IBrowserMatcher : IJavaObject {
		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.browser']/interface[@name='BrowserMatcher']/method[@name='matches' and count(parameter)=1 and parameter[1][@type='net.openid.appauth.browser.BrowserDescriptor']]"
		[Register ("matches", "(Lnet/openid/appauth/browser/BrowserDescriptor;)Z", "GetMatches_Lnet_openid_appauth_browser_BrowserDescriptor_Handler:OpenId.AppAuth.Browser.IBrowserMatcherInvoker, OpenId.AppAuth.Android")]
		bool Matches (global::OpenId.AppAuth.Browser.BrowserDescriptor descriptor);
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='net.openid.appauth.browser']/interface[@name='BrowserMatcher']"
	[global::Android.Runtime.Register ("net/openid/appauth/browser/BrowserMatcher", DoNotGenerateAcw=true)]
	internal class IBrowserMatcherInvoker : global::Java.Lang.Object, IBrowserMatcher {
		/// <summary>
		/// Used only by Validate to check that a handle implements the Java interface before it is
		/// wrapped.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("net/openid/appauth/browser/BrowserMatcher", typeof (IBrowserMatcherInvoker));

		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/browser/BrowserMatcher", typeof (IBrowserMatcherInvoker));

		/// <summary>
		/// Global class reference taken in the constructor for GetMethodID lookups and released in
		/// Dispose.
		/// </summary>
		IntPtr class_ref;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2072:Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.", Justification = "https://github.com/dotnet/runtime/issues/48849")]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		public static IBrowserMatcher? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<OpenId.AppAuth.Browser.IBrowserMatcher> (handle, transfer);
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2072:Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.", Justification = "https://github.com/dotnet/runtime/issues/48849")]
		static IntPtr Validate (IntPtr handle)
		{
			// Runs before the base constructor takes the handle, so a mismatched object throws
			// InvalidCastException with both type names.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "net.openid.appauth.browser.BrowserMatcher"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Clearing the field after the delete makes a second Dispose harmless.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IBrowserMatcherInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The class's local reference is made global so later calls can use it, then the local
			// one is deleted.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate GetMatches_Lnet_openid_appauth_browser_BrowserDescriptor_Handler ()
		{
			// The delegate is built on first request and reused afterwards. The static field keeps
			// it reachable.
			if (cb_matches_Lnet_openid_appauth_browser_BrowserDescriptor_ == null)
				cb_matches_Lnet_openid_appauth_browser_BrowserDescriptor_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_Matches_Lnet_openid_appauth_browser_BrowserDescriptor_);
			return cb_matches_Lnet_openid_appauth_browser_BrowserDescriptor_;
		}

		static bool n_Matches_Lnet_openid_appauth_browser_BrowserDescriptor_ (IntPtr jnienv, IntPtr native__this, IntPtr native_descriptor)
		{
			// Both handles belong to the Java caller, so both are wrapped with DoNotTransfer and
			// neither is released here.
			global::OpenId.AppAuth.Browser.IBrowserMatcher __this = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.IBrowserMatcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::OpenId.AppAuth.Browser.BrowserDescriptor descriptor = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.BrowserDescriptor> (native_descriptor, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.Matches (descriptor);
			return __ret;
		}
#pragma warning disable 0169
		static Delegate? cb_matches_Lnet_openid_appauth_browser_BrowserDescriptor_;
#pragma warning restore 0169

		static IntPtr id_matches_Lnet_openid_appauth_browser_BrowserDescriptor_;

		public unsafe bool Matches (global::OpenId.AppAuth.Browser.BrowserDescriptor? descriptor)
		{
			// The method ID is resolved through this instance's class_ref once and then shared by
			// every call.
			if (id_matches_Lnet_openid_appauth_browser_BrowserDescriptor_ == IntPtr.Zero)
				id_matches_Lnet_openid_appauth_browser_BrowserDescriptor_ = JNIEnv.GetMethodID (class_ref, "matches", "(Lnet/openid/appauth/browser/BrowserDescriptor;)Z");
			try {
				// The one argument goes in a stack-allocated JValue array, so nothing is allocated
				// on the heap for the call.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (descriptor);
				bool __ret = JNIEnv.CallBooleanMethod (Handle, id_matches_Lnet_openid_appauth_browser_BrowserDescriptor_, __args);
				return __ret;
			} finally {
				// Keeps the managed descriptor reachable until the JNI call returns, so its Java
				// handle cannot be released mid-call.
				global::System.GC.KeepAlive (descriptor);
			}
		}
	}
}
