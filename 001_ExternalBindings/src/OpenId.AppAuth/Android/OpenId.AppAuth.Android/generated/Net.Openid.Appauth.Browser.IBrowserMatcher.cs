/*
 * Wraps any Java object implementing the BrowserMatcher interface that has no managed class of its
 * own, so managed code can call its matches method. It also routes Java calls to matches on
 * managed implementations through n_Matches. The constructor checks the handle against the
 * interface class, then holds a global reference to the object's concrete class. Matches uses that
 * reference to resolve and cache its method ID per instance, and Dispose releases it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace OpenId.AppAuth.Browser {

	[Register ("net/openid/appauth/browser/BrowserMatcher", DoNotGenerateAcw=true)]
	internal partial class IBrowserMatcherInvoker : global::Java.Lang.Object, IBrowserMatcher {
		/// <summary>
		/// Cached delegate the runtime uses for Java-to-managed matches calls; built on first
		/// request.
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
		/// Maps the Java receiver and descriptor to managed objects without taking over either
		/// handle, then calls the managed Matches.
		/// </summary>
		static bool n_Matches_Lnet_openid_appauth_browser_BrowserDescriptor_ (IntPtr jnienv, IntPtr native__this, IntPtr native_descriptor)
		{
			global::OpenId.AppAuth.Browser.IBrowserMatcher __this = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.IBrowserMatcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::OpenId.AppAuth.Browser.BrowserDescriptor descriptor = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.BrowserDescriptor> (native_descriptor, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.Matches (descriptor);
			return __ret;
		}
		#pragma warning restore 0169

		IntPtr class_ref;
		IntPtr id_matches_Lnet_openid_appauth_browser_BrowserDescriptor_;

		public static global::OpenId.AppAuth.Browser.IBrowserMatcher GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.IBrowserMatcher> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor stores the handle. A Java object that is not a
		/// BrowserMatcher is rejected with an InvalidCastException naming its actual Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "net.openid.appauth.browser.BrowserMatcher"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing after the delete means a second Dispose does not release the global
			// reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IBrowserMatcherInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, valid only during the current native call,
			// so it is promoted to a global reference and the local one is deleted.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Handle of the BrowserMatcher interface class itself, used by Validate. ThresholdClass
		/// instead reports each object's concrete class.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public unsafe bool Matches (global::OpenId.AppAuth.Browser.BrowserDescriptor descriptor)
		{
			// The method ID is looked up on the concrete class once per wrapper and reused.
			// CallBooleanMethod dispatches virtually to the Java implementation, and a null
			// descriptor goes as a Java null.
			if (id_matches_Lnet_openid_appauth_browser_BrowserDescriptor_ == IntPtr.Zero)
				id_matches_Lnet_openid_appauth_browser_BrowserDescriptor_ = JNIEnv.GetMethodID (class_ref, "matches", "(Lnet/openid/appauth/browser/BrowserDescriptor;)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (descriptor == null ? IntPtr.Zero : ((global::Java.Lang.Object) descriptor).Handle);
			bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_matches_Lnet_openid_appauth_browser_BrowserDescriptor_, __args);
			return __ret;
		}

		/// <summary>
		/// Declared after its users, but as a static initializer it is set before any static member
		/// can read it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/browser/BrowserMatcher", typeof (IBrowserMatcherInvoker));
	}
}
