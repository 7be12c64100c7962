/*
 * Binds a Java browser matcher configured with a package name, one or several signature hashes, a
 * custom-tab flag and a version range; it answers whether a browser descriptor matches. Managed
 * construction creates the Java object through _members in two phases, and Matches invokes the
 * Java matches method. Six static properties read predefined matchers from Java static fields on
 * every access. Java calls to matches on a managed subclass come back through n_Matches, whose
 * delegate is made on first request, and reach the virtual Matches. The class implements
 * IBrowserMatcher, so instances serve wherever that interface is expected.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace OpenId.AppAuth.Browser {

	// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionedBrowserMatcher']"
	[global::Android.Runtime.Register ("net/openid/appauth/browser/VersionedBrowserMatcher", DoNotGenerateAcw=true)]
	public partial class VersionedBrowserMatcher : global::Java.Lang.Object, global::OpenId.AppAuth.Browser.IBrowserMatcher {
		/// <summary>
		/// Lookup table for this Java class; constructors, Matches and the static field reads all
		/// resolve their JNI IDs through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/browser/VersionedBrowserMatcher", typeof (VersionedBrowserMatcher));

		/// <summary>
		/// JNI handle of this Java class, taken from _members and exposed within the assembly.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Unlike the interface wrapper, which reports each object's concrete class, these
		/// threshold members report this class and its managed type.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer decides whether this wrapper takes over the
		/// given reference.
		/// </summary>
		protected VersionedBrowserMatcher (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Delegate for Java-to-managed matches calls, created by the handler named in Matches'
		/// Register attribute and then reused.
		/// </summary>
		static Delegate cb_matches_Lnet_openid_appauth_browser_BrowserDescriptor_;
#pragma warning disable 0169
		static Delegate GetMatches_Lnet_openid_appauth_browser_BrowserDescriptor_Handler ()
		{
			if (cb_matches_Lnet_openid_appauth_browser_BrowserDescriptor_ == null)
				cb_matches_Lnet_openid_appauth_browser_BrowserDescriptor_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_Matches_Lnet_openid_appauth_browser_BrowserDescriptor_);
			return cb_matches_Lnet_openid_appauth_browser_BrowserDescriptor_;
		}

		/// <summary>
		/// Entered when Java calls matches on an object of a managed subclass. Handles stay owned
		/// by the Java caller, and the call goes through the virtual Matches so an override
		/// answers.
		/// </summary>
		static bool n_Matches_Lnet_openid_appauth_browser_BrowserDescriptor_ (IntPtr jnienv, IntPtr native__this, IntPtr native_descriptor)
		{
			global::OpenId.AppAuth.Browser.VersionedBrowserMatcher __this = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionedBrowserMatcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::OpenId.AppAuth.Browser.BrowserDescriptor descriptor = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.BrowserDescriptor> (native_descriptor, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.Matches (descriptor);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionedBrowserMatcher']/method[@name='matches' and count(parameter)=1 and parameter[1][@type='net.openid.appauth.browser.BrowserDescriptor']]"
		[Register ("matches", "(Lnet/openid/appauth/browser/BrowserDescriptor;)Z", "GetMatches_Lnet_openid_appauth_browser_BrowserDescriptor_Handler")]
		public virtual unsafe bool Matches (global::OpenId.AppAuth.Browser.BrowserDescriptor descriptor)
		{
			const string __id = "matches.(Lnet/openid/appauth/browser/BrowserDescriptor;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null descriptor is sent as a Java null; the result is whatever the Java
				// matches returns.
				__args [0] = new JniArgumentValue ((descriptor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) descriptor).Handle);
				bool __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				// Keeps descriptor reachable so its handle stays valid until the Java call
				// returns.
				GC.KeepAlive (descriptor);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionedBrowserMatcher']/constructor[@name='VersionedBrowserMatcher' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='boolean'] and parameter[4][@type='net.openid.appauth.browser.VersionRange']]"
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/String;ZLnet/openid/appauth/browser/VersionRange;)V", "")]
		public unsafe VersionedBrowserMatcher (string packageName, string signatureHash, bool usingCustomTab, global::OpenId.AppAuth.Browser.VersionRange versionRange) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means the Java object already exists, so this constructor skips
			// creating another.
			if (Handle != IntPtr.Zero)
				return;

			// Both strings become Java local references that the finally block deletes after the
			// constructor has run, whether it succeeded or threw.
			IntPtr native_packageName = JNIEnv.NewString (packageName);
			IntPtr native_signatureHash = JNIEnv.NewString (signatureHash);
			try {
				const string __id = "(Ljava/lang/String;Ljava/lang/String;ZLnet/openid/appauth/browser/VersionRange;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (native_packageName);
				__args [1] = new JniArgumentValue (native_signatureHash);
				__args [2] = new JniArgumentValue (usingCustomTab);
				// Only the raw handle of versionRange goes into the arguments, with a null range
				// sent as a Java null; the KeepAlive in finally keeps that handle valid.
				__args [3] = new JniArgumentValue ((versionRange == null) ? IntPtr.Zero : ((global::Java.Lang.Object) versionRange).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				// The wrapper takes over the local reference from StartCreateInstance before
				// FinishCreateInstance completes construction with the same four arguments.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_packageName);
				JNIEnv.DeleteLocalRef (native_signatureHash);
				GC.KeepAlive (versionRange);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionedBrowserMatcher']/constructor[@name='VersionedBrowserMatcher' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.Set'] and parameter[3][@type='boolean'] and parameter[4][@type='net.openid.appauth.browser.VersionRange']]"
		[Register (".ctor", "(Ljava/lang/String;Ljava/util/Set;ZLnet/openid/appauth/browser/VersionRange;)V", "")]
		public unsafe VersionedBrowserMatcher (string packageName, global::System.Collections.Generic.ICollection<string> signatureHashes, bool usingCustomTab, global::OpenId.AppAuth.Browser.VersionRange versionRange) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_packageName = JNIEnv.NewString (packageName);
			// The managed collection is passed as a java.util.Set local reference, deleted in
			// finally; the rest follows the single-hash constructor.
			IntPtr native_signatureHashes = global::Android.Runtime.JavaSet<string>.ToLocalJniHandle (signatureHashes);
			try {
				const string __id = "(Ljava/lang/String;Ljava/util/Set;ZLnet/openid/appauth/browser/VersionRange;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (native_packageName);
				__args [1] = new JniArgumentValue (native_signatureHashes);
				__args [2] = new JniArgumentValue (usingCustomTab);
				__args [3] = new JniArgumentValue ((versionRange == null) ? IntPtr.Zero : ((global::Java.Lang.Object) versionRange).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_packageName);
				JNIEnv.DeleteLocalRef (native_signatureHashes);
				// Both managed arguments stay reachable until construction ends, since only their
				// raw handles were passed.
				GC.KeepAlive (signatureHashes);
				GC.KeepAlive (versionRange);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionedBrowserMatcher']/field[@name='CHROME_BROWSER']"
		[Register ("CHROME_BROWSER")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionedBrowserMatcher ChromeBrowser {
			// Each read fetches the Java static field CHROME_BROWSER again through JNI. The
			// returned local reference is handed to the wrapper, which owns it, so callers that
			// read it often can keep the result.
			get {
				const string __id = "CHROME_BROWSER.Lnet/openid/appauth/browser/VersionedBrowserMatcher;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionedBrowserMatcher> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionedBrowserMatcher']/field[@name='CHROME_CUSTOM_TAB']"
		[Register ("CHROME_CUSTOM_TAB")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionedBrowserMatcher ChromeCustomTab {
			// Reads CHROME_CUSTOM_TAB afresh on every access, the same way ChromeBrowser does.
			get {
				const string __id = "CHROME_CUSTOM_TAB.Lnet/openid/appauth/browser/VersionedBrowserMatcher;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionedBrowserMatcher> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionedBrowserMatcher']/field[@name='FIREFOX_BROWSER']"
		[Register ("FIREFOX_BROWSER")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionedBrowserMatcher FirefoxBrowser {
			// Reads FIREFOX_BROWSER afresh on every access; ownership of the returned reference
			// passes to the wrapper.
			get {
				const string __id = "FIREFOX_BROWSER.Lnet/openid/appauth/browser/VersionedBrowserMatcher;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionedBrowserMatcher> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionedBrowserMatcher']/field[@name='FIREFOX_CUSTOM_TAB']"
		[Register ("FIREFOX_CUSTOM_TAB")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionedBrowserMatcher FirefoxCustomTab {
			// Reads FIREFOX_CUSTOM_TAB afresh on every access, like the other static matchers.
			get {
				const string __id = "FIREFOX_CUSTOM_TAB.Lnet/openid/appauth/browser/VersionedBrowserMatcher;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionedBrowserMatcher> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionedBrowserMatcher']/field[@name='SAMSUNG_BROWSER']"
		[Register ("SAMSUNG_BROWSER")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionedBrowserMatcher SamsungBrowser {
			// Reads SAMSUNG_BROWSER afresh on every access, handing the local reference to the
			// wrapper.
			get {
				const string __id = "SAMSUNG_BROWSER.Lnet/openid/appauth/browser/VersionedBrowserMatcher;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionedBrowserMatcher> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionedBrowserMatcher']/field[@name='SAMSUNG_CUSTOM_TAB']"
		[Register ("SAMSUNG_CUSTOM_TAB")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionedBrowserMatcher SamsungCustomTab {
			// Reads SAMSUNG_CUSTOM_TAB afresh on every access, the last of the six predefined
			// matchers.
			get {
				const string __id = "SAMSUNG_CUSTOM_TAB.Lnet/openid/appauth/browser/VersionedBrowserMatcher;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionedBrowserMatcher> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
