/*
 * Binds a Java client-authentication interface for managed code, in both directions.
 * IClientAuthentication is the managed face of the interface. IClientAuthenticationInvoker wraps a
 * Java object that implements it and calls into it through JNI method IDs, which are looked up on
 * first use and cached in static fields. The n_ methods carry calls from Java into a managed
 * implementation, converting arguments and results between JNI handles and .NET strings and
 * dictionaries. The Get...Handler methods lazily create and cache the delegates that connect those
 * n_ methods to Java. The constructor and Dispose manage the invoker's own global class reference.
 */
using System;

using Android.Runtime;

namespace OpenId.AppAuth {
	// Metadata.xml XPath interface reference: path="/api/package[@name='net.openid.appauth']/interface[@name='ClientAuthentication']"
	[Register ("net/openid/appauth/ClientAuthentication", "", "OpenId.AppAuth.IClientAuthenticationInvoker")]
	public interface IClientAuthentication : IJavaObject {
		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth']/interface[@name='ClientAuthentication']/method[@name='getRequestHeaders' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getRequestHeaders", "(Ljava/lang/String;)Ljava/util/Map;", "GetGetRequestHeaders_Ljava_lang_String_Handler:OpenId.AppAuth.IClientAuthenticationInvoker, OpenId.AppAuth.Android")]
		System.Collections.Generic.IDictionary<string, string> GetRequestHeaders (string clientId);

		// Metadata.xml XPath method reference: path="/api/package[@name='net.openid.appauth']/interface[@name='ClientAuthentication']/method[@name='getRequestParameters' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getRequestParameters", "(Ljava/lang/String;)Ljava/util/Map;", "GetGetRequestParameters_Ljava_lang_String_Handler:OpenId.AppAuth.IClientAuthenticationInvoker, OpenId.AppAuth.Android")]
		System.Collections.Generic.IDictionary<string, string> GetRequestParameters (string clientId);
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='net.openid.appauth']/interface[@name='ClientAuthentication']"
	[global::Android.Runtime.Register ("net/openid/appauth/ClientAuthentication", DoNotGenerateAcw=true)]
	internal class IClientAuthenticationInvoker : global::Java.Lang.Object, IClientAuthentication {
		/// <summary>
		/// Resolved once, when the type is initialized; Validate uses it to reject handles whose
		/// object does not implement the Java interface.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("net/openid/appauth/ClientAuthentication", typeof (IClientAuthenticationInvoker));

		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/ClientAuthentication", typeof (IClientAuthenticationInvoker));

		/// <summary>
		/// Global reference to the runtime class of the wrapped object, created in the constructor
		/// and used for method ID lookups. Dispose releases it.
		/// </summary>
		IntPtr class_ref;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2072:Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.", Justification = "https://github.com/dotnet/runtime/issues/48849")]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the managed peer for a raw handle. The transfer value says whether this call
		/// takes ownership of the caller's reference.
		/// </summary>
		public static IClientAuthentication? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<OpenId.AppAuth.IClientAuthentication> (handle, transfer);
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2072:Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.", Justification = "https://github.com/dotnet/runtime/issues/48849")]
		static IntPtr Validate (IntPtr handle)
		{
			// Validate runs inside the base constructor argument, so a handle of the wrong type
			// throws InvalidCastException before the base class takes the handle.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "net.openid.appauth.ClientAuthentication"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after deletion makes a repeated Dispose skip the delete, so the
			// global reference is freed at most once.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IClientAuthenticationInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is only valid in the current JNI
			// frame. It is promoted to a global reference for the object's lifetime, and the local
			// one is dropped at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate GetGetRequestHeaders_Ljava_lang_String_Handler ()
		{
			// The delegate is created on first request and kept in a static field, so later
			// requests return the same instance and it stays reachable.
			if (cb_getRequestHeaders_Ljava_lang_String_ == null)
				cb_getRequestHeaders_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetRequestHeaders_Ljava_lang_String_);
			return cb_getRequestHeaders_Ljava_lang_String_;
		}

		static IntPtr n_GetRequestHeaders_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_clientId)
		{
			// Entry point for Java calling a managed implementation. The peer for the Java
			// receiver is looked up without taking ownership, because the reference belongs to the
			// JNI caller.
			global::OpenId.AppAuth.IClientAuthentication __this = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.IClientAuthentication> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A null native string gives a null clientId, which is passed on to the implementation
			// unchanged.
			string? clientId = global::Android.Runtime.JNIEnv.GetString (native_clientId, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IDictionary<string, string> __ret = __this.GetRequestHeaders (clientId);
			// The managed dictionary is converted into a new local Java map reference, which is
			// handed back to the Java caller.
			return global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (__ret);
		}
#pragma warning disable 0169
		static Delegate? cb_getRequestHeaders_Ljava_lang_String_;
#pragma warning restore 0169

		static IntPtr id_getRequestHeaders_Ljava_lang_String_;

		public unsafe global::System.Collections.Generic.IDictionary<string, string> GetRequestHeaders (string? clientId)
		{
			// The method ID is looked up from this instance's class_ref on the first call and
			// cached for every later call.
			if (id_getRequestHeaders_Ljava_lang_String_ == IntPtr.Zero)
				id_getRequestHeaders_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getRequestHeaders", "(Ljava/lang/String;)Ljava/util/Map;");
			// The Java copy of clientId is a local reference that this method owns, so it is
			// deleted after the call.
			IntPtr native_clientId = JNIEnv.NewString (clientId);
			global::System.Collections.Generic.IDictionary<string, string> __ret;
			// TransferLocalRef gives the returned map's local reference to the wrapping
			// dictionary, so it is not deleted here.
			__ret = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (Handle,
						id_getRequestHeaders_Ljava_lang_String_, new JValue (native_clientId)),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_clientId);
			return __ret;
		}

		static Delegate GetGetRequestParameters_Ljava_lang_String_Handler ()
		{
			if (cb_getRequestParameters_Ljava_lang_String_ == null)
				cb_getRequestParameters_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetRequestParameters_Ljava_lang_String_);
			return cb_getRequestParameters_Ljava_lang_String_;
		}

		static IntPtr n_GetRequestParameters_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_clientId)
		{
			global::OpenId.AppAuth.IClientAuthentication __this = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.IClientAuthentication> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? clientId = global::Android.Runtime.JNIEnv.GetString (native_clientId, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IDictionary<string, string> __ret = __this.GetRequestParameters (clientId);
			return global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (__ret);
		}
#pragma warning disable 0169
		static Delegate? cb_getRequestParameters_Ljava_lang_String_;
#pragma warning restore 0169

		static IntPtr id_getRequestParameters_Ljava_lang_String_;

		public unsafe global::System.Collections.Generic.IDictionary<string, string> GetRequestParameters (string? clientId)
		{
			// Same pattern as GetRequestHeaders: cache the method ID, pass a temporary Java
			// string, wrap the returned map, then delete the string reference.
			if (id_getRequestParameters_Ljava_lang_String_ == IntPtr.Zero)
				id_getRequestParameters_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getRequestParameters", "(Ljava/lang/String;)Ljava/util/Map;");
			IntPtr native_clientId = JNIEnv.NewString (clientId);
			global::System.Collections.Generic.IDictionary<string, string> __ret;
			__ret = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (Handle,
						id_getRequestParameters_Ljava_lang_String_, new JValue (native_clientId)),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_clientId);
			return __ret;
		}
	}
}
