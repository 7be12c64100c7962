/*
 * Binds a Java connectivity interface that turns an Android Uri into an HttpURLConnection, in both
 * directions. IConnectionBuilderInvoker wraps a Java implementation and calls openConnection
 * through a JNI method ID that is cached on first use. n_OpenConnection_... lets Java call a
 * managed implementation, and its handler method lazily creates and caches the delegate. The
 * invoker checks each handle's type before wrapping it and owns a global class reference that
 * Dispose releases.
 */
using System;

using Android.Runtime;

namespace OpenId.AppAuth.Connectivity {
	// Metadata.xml XPath interface reference: path="/api/package[@name='net.openid.appauth.connectivity']/interface[@name='ConnectionBuilder']"
	[Register ("net/openid/appauth/connectivity/ConnectionBuilder", "", "OpenId.AppAuth.Connectivity.IConnectionBuilderInvoker")]
	public interface IConnectionBuilder : IJavaObject {
		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth.connectivity']/interface[@name='ConnectionBuilder']/method[@name='openConnection' and count(parameter)=1 and parameter[1][@type='android.net.Uri']]"
		[Register ("openConnection", "(Landroid/net/Uri;)Ljava/net/HttpURLConnection;", "GetOpenConnection_Landroid_net_Uri_Handler:OpenId.AppAuth.Connectivity.IConnectionBuilderInvoker, OpenId.AppAuth.Android")]
		global::Java.Net.HttpURLConnection OpenConnection (global::Android.Net.Uri? uri);
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='net.openid.appauth.connectivity']/interface[@name='ConnectionBuilder']"
	[global::Android.Runtime.Register ("net/openid/appauth/connectivity/ConnectionBuilder", DoNotGenerateAcw=true)]
	internal class IConnectionBuilderInvoker : global::Java.Lang.Object, IConnectionBuilder {
		/// <summary>
		/// Resolved at type initialization and used by Validate for the instance type check.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("net/openid/appauth/connectivity/ConnectionBuilder", typeof (IConnectionBuilderInvoker));

		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/connectivity/ConnectionBuilder", typeof (IConnectionBuilderInvoker));

		/// <summary>
		/// Per-instance global class reference, created in the constructor and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2072:Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.", Justification = "https://github.com/dotnet/runtime/issues/48849")]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		public static IConnectionBuilder? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<OpenId.AppAuth.Connectivity.IConnectionBuilder> (handle, transfer);
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2072:Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.", Justification = "https://github.com/dotnet/runtime/issues/48849")]
		static IntPtr Validate (IntPtr handle)
		{
			// A handle whose object does not implement the interface throws InvalidCastException
			// before the base class stores it.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "net.openid.appauth.connectivity.ConnectionBuilder"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Setting the field to zero after deleting the reference makes repeated Dispose calls
			// skip the delete.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IConnectionBuilderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The temporary local class reference is upgraded to a global one and then deleted, so
			// class_ref stays valid across JNI frames.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate GetOpenConnection_Landroid_net_Uri_Handler ()
		{
			// The delegate is created once and kept in a static field, and every request returns
			// that same instance.
			if (cb_openConnection_Landroid_net_Uri_ == null)
				cb_openConnection_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_OpenConnection_Landroid_net_Uri_);
			return cb_openConnection_Landroid_net_Uri_;
		}

		static IntPtr n_OpenConnection_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_uri)
		{
			global::OpenId.AppAuth.Connectivity.IConnectionBuilder __this = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.Connectivity.IConnectionBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A null native Uri gives a null uri, which is passed to the managed implementation as
			// is.
			global::Android.Net.Uri? uri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_uri, JniHandleOwnership.DoNotTransfer);
			global::Java.Net.HttpURLConnection __ret = __this.OpenConnection (uri);
			// The managed connection's handle is returned to Java as a new local reference.
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning disable 0169
		static Delegate? cb_openConnection_Landroid_net_Uri_;
#pragma warning restore 0169

		static IntPtr id_openConnection_Landroid_net_Uri_;

		public unsafe global::Java.Net.HttpURLConnection OpenConnection (global::Android.Net.Uri? uri)
		{
			// The method ID is cached in a static field after the first lookup against this
			// instance's class_ref.
			if (id_openConnection_Landroid_net_Uri_ == IntPtr.Zero)
				id_openConnection_Landroid_net_Uri_ = JNIEnv.GetMethodID (class_ref, "openConnection", "(Landroid/net/Uri;)Ljava/net/HttpURLConnection;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (uri);
				// The returned connection's local reference is handed to the new wrapper with
				// TransferLocalRef, so it is not deleted here.
				global::Java.Net.HttpURLConnection __ret = global::Java.Lang.Object.GetObject<global::Java.Net.HttpURLConnection> (JNIEnv.CallObjectMethod (Handle, id_openConnection_Landroid_net_Uri_, __args), JniHandleOwnership.TransferLocalRef)!;
				return __ret;
			} finally {
				// Keeps the Uri's managed peer reachable until the JNI call has finished using its
				// handle.
				global::System.GC.KeepAlive (uri);
			}
		}
	}
}
