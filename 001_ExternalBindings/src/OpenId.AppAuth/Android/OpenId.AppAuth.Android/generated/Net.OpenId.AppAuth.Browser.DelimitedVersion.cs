/*
 * Exposes a Java version object to managed code. The object is built from an array of longs or
 * parsed from a string, and two such versions can be compared from Java or managed code. Managed
 * calls reach Java through the shared _members table: the constructor creates the Java object in
 * two phases, Parse calls a static Java method, and CompareTo invokes the Java compareTo. Java
 * calls to compareTo on a managed subclass arrive at n_CompareTo, whose delegate is built on first
 * request, and are forwarded to the virtual CompareTo.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace OpenId.AppAuth.Browser {

	// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='DelimitedVersion']"
	[global::Android.Runtime.Register ("net/openid/appauth/browser/DelimitedVersion", DoNotGenerateAcw=true)]
	public partial class DelimitedVersion : global::Java.Lang.Object, global::Java.Lang.IComparable {
		/// <summary>
		/// Lookup table for the same Java class named in the Register attribute; the constructor,
		/// CompareTo and Parse all resolve their JNI IDs through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/browser/DelimitedVersion", typeof (DelimitedVersion));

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

		protected DelimitedVersion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Cached delegate for Java-to-managed compareTo calls, created by the handler named in
		/// CompareTo's Register attribute.
		/// </summary>
		static Delegate cb_compareTo_Lnet_openid_appauth_browser_DelimitedVersion_;
#pragma warning disable 0169
		static Delegate GetCompareTo_Lnet_openid_appauth_browser_DelimitedVersion_Handler ()
		{
			if (cb_compareTo_Lnet_openid_appauth_browser_DelimitedVersion_ == null)
				cb_compareTo_Lnet_openid_appauth_browser_DelimitedVersion_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_I) n_CompareTo_Lnet_openid_appauth_browser_DelimitedVersion_);
			return cb_compareTo_Lnet_openid_appauth_browser_DelimitedVersion_;
		}

		/// <summary>
		/// Runs when Java calls compareTo on an object of a managed subclass. Both handles stay
		/// owned by the Java caller, hence DoNotTransfer, and the virtual CompareTo lets an
		/// override answer.
		/// </summary>
		static int n_CompareTo_Lnet_openid_appauth_browser_DelimitedVersion_ (IntPtr jnienv, IntPtr native__this, IntPtr native_other)
		{
			global::OpenId.AppAuth.Browser.DelimitedVersion __this = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.DelimitedVersion> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::OpenId.AppAuth.Browser.DelimitedVersion other = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.DelimitedVersion> (native_other, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.CompareTo (other);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='DelimitedVersion']/method[@name='compareTo' and count(parameter)=1 and parameter[1][@type='net.openid.appauth.browser.DelimitedVersion']]"
		[Register ("compareTo", "(Lnet/openid/appauth/browser/DelimitedVersion;)I", "GetCompareTo_Lnet_openid_appauth_browser_DelimitedVersion_Handler")]
		public virtual unsafe int CompareTo (global::Java.Lang.Object other)
		{
			const string __id = "compareTo.(Lnet/openid/appauth/browser/DelimitedVersion;)I";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null other is sent as a Java null reference, so the Java compareTo decides
				// what null means.
				__args [0] = new JniArgumentValue ((other == null) ? IntPtr.Zero : ((global::Java.Lang.Object) other).Handle);
				int __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
				return __rm;
			} finally {
				// Keeps other reachable until the Java call returns, so its handle stays valid.
				GC.KeepAlive (other);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='DelimitedVersion']/constructor[@name='DelimitedVersion' and count(parameter)=1 and parameter[1][@type='long[]']]"
		[Register (".ctor", "([J)V", "")]
		public unsafe DelimitedVersion (long[] numericParts) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means the Java object already exists, as when Java created a
			// managed subclass, so no second instance is made.
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_numericParts = JNIEnv.NewArray (numericParts);
			try {
				const string __id = "([J)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_numericParts);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				// The wrapper takes over the local reference from StartCreateInstance before
				// FinishCreateInstance completes construction with the same argument.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				if (numericParts != null) {
					if (native_numericParts != IntPtr.Zero) {
						// Copies the Java long[] back into numericParts, so changes the Java
						// constructor made to its contents show up in the caller's array. The
						// local array reference is then freed.
						JNIEnv.CopyArray (native_numericParts, numericParts);
						JNIEnv.DeleteLocalRef (native_numericParts);
					}
				}
				GC.KeepAlive (numericParts);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='DelimitedVersion']/method[@name='parse' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("parse", "(Ljava/lang/String;)Lnet/openid/appauth/browser/DelimitedVersion;", "")]
		public static unsafe global::OpenId.AppAuth.Browser.DelimitedVersion Parse (string versionString)
		{
			IntPtr native_versionString = JNIEnv.NewString (versionString);
			const string __id = "parse.(Ljava/lang/String;)Lnet/openid/appauth/browser/DelimitedVersion;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_versionString);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The returned local reference is handed to the wrapper, which owns it from then
				// on; the argument string's reference is deleted in finally even if the call
				// throws.
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.DelimitedVersion> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_versionString);
			}
		}
	}
}
