/*
 * Binds a Java browser-version range class to a managed class. The range is built from a lower and
 * an upper DelimitedVersion bound, from the AtLeast, AtMost and Between factories, or from the
 * AnyVersion static field. It is tested with two Matches overloads. Every Java access goes through
 * the single _members table: static field reads, static factory calls, constructor creation and
 * virtual instance calls. String arguments become temporary Java strings that are deleted in
 * finally blocks, while object arguments pass existing handles and are kept alive with
 * GC.KeepAlive. The n_Matches methods and their cached delegates let Java call Matches overrides
 * written in managed code.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace OpenId.AppAuth.Browser {


	// Metadata.xml XPath class reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionRange']"
	[global::Android.Runtime.Register ("net/openid/appauth/browser/VersionRange", DoNotGenerateAcw=true)]
	public class VersionRange : global::Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionRange']/field[@name='ANY_VERSION']"
		[Register ("ANY_VERSION")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionRange AnyVersion {
			// Each get reads the Java static field again and wraps the returned local reference
			// with TransferLocalRef. Repeated access therefore performs a new JNI read every time.
			get {
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionRange> (_members.StaticFields.GetObjectValue ("ANY_VERSION.Lnet/openid/appauth/browser/VersionRange;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Handle of the Java class that _members resolved, made available to other code in the
		/// assembly.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2072:Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.", Justification = "https://github.com/dotnet/runtime/issues/48849")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2072:Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.", Justification = "https://github.com/dotnet/runtime/issues/48849")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// ThresholdClass and ThresholdType give the base Java.Lang.Object this binding's Java
			// class and managed type.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2072:Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.", Justification = "https://github.com/dotnet/runtime/issues/48849")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference without creating a new Java object. The transfer value
		/// decides who owns the reference.
		/// </summary>
		protected VersionRange (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionRange']/constructor[@name='VersionRange' and count(parameter)=2 and parameter[1][@type='net.openid.appauth.browser.DelimitedVersion'] and parameter[2][@type='net.openid.appauth.browser.DelimitedVersion']]"
		[Register (".ctor", "(Lnet/openid/appauth/browser/DelimitedVersion;Lnet/openid/appauth/browser/DelimitedVersion;)V", "")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2072:Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.", Justification = "https://github.com/dotnet/runtime/issues/48849")]
		public unsafe VersionRange (global::OpenId.AppAuth.Browser.DelimitedVersion? lowerBound, global::OpenId.AppAuth.Browser.DelimitedVersion? upperBound) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java instance is already attached, so no second object is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null bound is passed as IntPtr.Zero, which Java receives as null.
				__args [0] = new JniArgumentValue ((lowerBound == null) ? IntPtr.Zero : ((global::Java.Lang.Object) lowerBound).Handle);
				__args [1] = new JniArgumentValue ((upperBound == null) ? IntPtr.Zero : ((global::Java.Lang.Object) upperBound).Handle);
				// GetType() is passed so construction targets the actual managed type, which may
				// be a subclass. SetHandle binds this object to the new Java instance before
				// FinishCreateInstance completes construction. Both steps use the same constructor
				// signature.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lnet/openid/appauth/browser/DelimitedVersion;Lnet/openid/appauth/browser/DelimitedVersion;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lnet/openid/appauth/browser/DelimitedVersion;Lnet/openid/appauth/browser/DelimitedVersion;)V", this, __args);
			} finally {
				// Keeps both bound objects alive until the Java constructor has read their
				// handles.
				global::System.GC.KeepAlive (lowerBound);
				global::System.GC.KeepAlive (upperBound);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionRange']/method[@name='atLeast' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("atLeast", "(Ljava/lang/String;)Lnet/openid/appauth/browser/VersionRange;", "")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionRange AtLeast (string version)
		{
			// The string becomes a local Java string, atLeast is called as a static method, and
			// the returned local reference is owned by the new wrapper. The finally block deletes
			// the argument's reference even if the call throws.
			IntPtr native_version = global::Android.Runtime.JNIEnv.NewString (version);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_version);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("atLeast.(Ljava/lang/String;)Lnet/openid/appauth/browser/VersionRange;", __args);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionRange> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_version);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionRange']/method[@name='atLeast' and count(parameter)=1 and parameter[1][@type='net.openid.appauth.browser.DelimitedVersion']]"
		[Register ("atLeast", "(Lnet/openid/appauth/browser/DelimitedVersion;)Lnet/openid/appauth/browser/VersionRange;", "")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionRange AtLeast (global::OpenId.AppAuth.Browser.DelimitedVersion? version)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The object overload passes the version's existing handle, or zero for null.
				// There is no temporary reference to delete, so only KeepAlive is needed.
				__args [0] = new JniArgumentValue ((version == null) ? IntPtr.Zero : ((global::Java.Lang.Object) version).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("atLeast.(Lnet/openid/appauth/browser/DelimitedVersion;)Lnet/openid/appauth/browser/VersionRange;", __args);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionRange> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (version);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionRange']/method[@name='atMost' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("atMost", "(Ljava/lang/String;)Lnet/openid/appauth/browser/VersionRange;", "")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionRange AtMost (string version)
		{
			// Mirrors AtLeast(string) with atMost: a temporary Java string, a static call, the
			// result wrapped with ownership, and cleanup in finally.
			IntPtr native_version = global::Android.Runtime.JNIEnv.NewString (version);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_version);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("atMost.(Ljava/lang/String;)Lnet/openid/appauth/browser/VersionRange;", __args);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionRange> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_version);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionRange']/method[@name='atMost' and count(parameter)=1 and parameter[1][@type='net.openid.appauth.browser.DelimitedVersion']]"
		[Register ("atMost", "(Lnet/openid/appauth/browser/DelimitedVersion;)Lnet/openid/appauth/browser/VersionRange;", "")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionRange AtMost (global::OpenId.AppAuth.Browser.DelimitedVersion? version)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Null becomes a Java null argument, and the result is wrapped as in the other
				// factories.
				__args [0] = new JniArgumentValue ((version == null) ? IntPtr.Zero : ((global::Java.Lang.Object) version).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("atMost.(Lnet/openid/appauth/browser/DelimitedVersion;)Lnet/openid/appauth/browser/VersionRange;", __args);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionRange> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (version);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionRange']/method[@name='between' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("between", "(Ljava/lang/String;Ljava/lang/String;)Lnet/openid/appauth/browser/VersionRange;", "")]
		public static unsafe global::OpenId.AppAuth.Browser.VersionRange Between (string lowerBound, string upperBound)
		{
			// Both strings are converted before the try block, and both local references are
			// deleted in finally once between returns or throws.
			IntPtr native_lowerBound = global::Android.Runtime.JNIEnv.NewString (lowerBound);
			IntPtr native_upperBound = global::Android.Runtime.JNIEnv.NewString (upperBound);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_lowerBound);
				__args [1] = new JniArgumentValue (native_upperBound);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("between.(Ljava/lang/String;Ljava/lang/String;)Lnet/openid/appauth/browser/VersionRange;", __args);
				return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionRange> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_lowerBound);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_upperBound);
			}
		}

		/// <summary>
		/// Named as the connector in Matches(string)'s Register attribute. It creates the delegate
		/// that routes Java calls to a managed override and caches it.
		/// </summary>
		static Delegate GetMatches_Ljava_lang_String_Handler ()
		{
			if (cb_matches_Ljava_lang_String_ == null)
				cb_matches_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_Matches_Ljava_lang_String_);
			return cb_matches_Ljava_lang_String_;
		}

		static bool n_Matches_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_version)
		{
			// The Java receiver and argument stay owned by the caller, so they are wrapped with
			// DoNotTransfer and the string is copied into managed memory.
			global::OpenId.AppAuth.Browser.VersionRange __this = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionRange> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string version = global::Android.Runtime.JNIEnv.GetString (native_version, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.Matches (version);
			return __ret;
		}

#pragma warning disable 0169
		static Delegate cb_matches_Ljava_lang_String_;
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionRange']/method[@name='matches' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("matches", "(Ljava/lang/String;)Z", "GetMatches_Ljava_lang_String_Handler")]
		public virtual unsafe bool Matches (string version)
		{
			// The version string is copied to a local Java reference for the call and deleted in
			// finally. The boolean result comes from InvokeVirtualBooleanMethod called on this
			// instance.
			IntPtr native_version = global::Android.Runtime.JNIEnv.NewString (version);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_version);
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("matches.(Ljava/lang/String;)Z", this, __args);
				return __rm;
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_version);
			}
		}

		/// <summary>
		/// Same connector pattern for the DelimitedVersion overload of Matches.
		/// </summary>
		static Delegate GetMatches_Lnet_openid_appauth_browser_DelimitedVersion_Handler ()
		{
			if (cb_matches_Lnet_openid_appauth_browser_DelimitedVersion_ == null)
				cb_matches_Lnet_openid_appauth_browser_DelimitedVersion_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_Matches_Lnet_openid_appauth_browser_DelimitedVersion_);
			return cb_matches_Lnet_openid_appauth_browser_DelimitedVersion_;
		}

		static bool n_Matches_Lnet_openid_appauth_browser_DelimitedVersion_ (IntPtr jnienv, IntPtr native__this, IntPtr native_version)
		{
			global::OpenId.AppAuth.Browser.VersionRange __this = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.VersionRange> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The DelimitedVersion argument is wrapped as a managed peer without taking ownership
			// of the caller's handle.
			global::OpenId.AppAuth.Browser.DelimitedVersion version = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Browser.DelimitedVersion> (native_version, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.Matches (version);
			return __ret;
		}

#pragma warning disable 0169
		static Delegate cb_matches_Lnet_openid_appauth_browser_DelimitedVersion_;
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.browser']/class[@name='VersionRange']/method[@name='matches' and count(parameter)=1 and parameter[1][@type='net.openid.appauth.browser.DelimitedVersion']]"
		[Register ("matches", "(Lnet/openid/appauth/browser/DelimitedVersion;)Z", "GetMatches_Lnet_openid_appauth_browser_DelimitedVersion_Handler")]
		public virtual unsafe bool Matches (global::OpenId.AppAuth.Browser.DelimitedVersion? version)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Passes the existing handle, or zero for null, and keeps the managed argument
				// alive in finally until the boolean call returns.
				__args [0] = new JniArgumentValue ((version == null) ? IntPtr.Zero : ((global::Java.Lang.Object) version).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("matches.(Lnet/openid/appauth/browser/DelimitedVersion;)Z", this, __args);
				return __rm;
			} finally {
				global::System.GC.KeepAlive (version);
			}
		}

		/// <summary>
		/// Shared by every member above for field reads, static and instance calls, object creation
		/// and the class handle. It is built when the type is initialized.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/browser/VersionRange", typeof (VersionRange));
	}
}
