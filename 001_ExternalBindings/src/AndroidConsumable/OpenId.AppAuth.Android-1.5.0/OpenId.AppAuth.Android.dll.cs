/*
 * Wraps a Java object that implements net.openid.appauth.ClientAuthentication so managed code can
 * call its getRequestHeaders and getRequestParameters methods, each taking a client id and
 * returning a string-to-string map. The constructor first checks that the handle's Java type
 * implements that interface. It then holds a global reference to the object's runtime class, which
 * each call method uses to look up its method ID on first use and cache it. The static n_ methods
 * handle calls in the other direction: Java passes raw JNI pointers, the method finds the managed
 * peer, calls it, and returns the dictionary to Java as a local handle. Dispose releases the class
 * reference before the base object is disposed.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace OpenId.AppAuth
{
	[Android.Runtime.Register ("net/openid/appauth/ClientAuthentication", DoNotGenerateAcw=true)]
	internal class IClientAuthenticationInvoker : Java.Lang.Object, global::OpenId.AppAuth.IClientAuthentication {
		/// <summary>
		/// Global reference to the object's own runtime class, which may be a subclass of the
		/// interface. The constructor creates it, Dispose releases it, and ThresholdClass and the
		/// method ID lookups read it.
		/// </summary>
		IntPtr class_ref;
	
		public static new IClientAuthentication GetObject (IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<OpenId.AppAuth.IClientAuthentication> (handle, transfer);
		}
	
		/// <summary>
		/// Runs before the base constructor stores the handle, so a Java object that is not a
		/// ClientAuthentication is rejected with InvalidCastException instead of being wrapped.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
						Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "net.openid.appauth.ClientAuthentication"));
			return handle;
		}
	
		protected override void Dispose (bool disposing)
		{
			// The guard and the zeroing that follows stop a second Dispose call from deleting the
			// same global reference twice.
			if (this.class_ref != IntPtr.Zero)
				Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}
	
		public IClientAuthenticationInvoker (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame, so it is promoted to a global reference and the local one is freed.
			IntPtr local_ref = Android.Runtime.JNIEnv.GetObjectClass (Handle);
			this.class_ref = Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_getRequestHeaders_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetRequestHeaders_Ljava_lang_String_Handler ()
		{
			// Created on first request and kept in the static field, so every later call returns
			// the same delegate.
			if (cb_getRequestHeaders_Ljava_lang_String_ == null)
				cb_getRequestHeaders_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetRequestHeaders_Ljava_lang_String_);
			return cb_getRequestHeaders_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point for calls from Java. DoNotTransfer is used because the caller still owns the
		/// this and string references. The map is returned as a new local reference for Java to
		/// use.
		/// </summary>
		static IntPtr n_GetRequestHeaders_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_clientId)
		{
			global::OpenId.AppAuth.IClientAuthentication __this = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.IClientAuthentication> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string clientId = Android.Runtime.JNIEnv.GetString (native_clientId, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (__this.GetRequestHeaders (clientId));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_getRequestHeaders_Ljava_lang_String_;
		public unsafe global::System.Collections.Generic.IDictionary<string, string> GetRequestHeaders (string clientId)
		{
			// Zero means the method has not been looked up yet. The ID is resolved once per
			// instance against class_ref, and the signature string must match the Java method
			// exactly.
			if (id_getRequestHeaders_Ljava_lang_String_ == IntPtr.Zero)
				id_getRequestHeaders_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getRequestHeaders", "(Ljava/lang/String;)Ljava/util/Map;");
			// NewString creates a local Java copy of clientId, which is freed after the call.
			// TransferLocalRef gives the result map's local reference to the returned dictionary.
			IntPtr native_clientId = JNIEnv.NewString (clientId);
			global::System.Collections.Generic.IDictionary<string, string> __ret = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getRequestHeaders_Ljava_lang_String_, new JValue (native_clientId)), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_clientId);
			return __ret;
		}

		static Delegate cb_getRequestParameters_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetRequestParameters_Ljava_lang_String_Handler ()
		{
			if (cb_getRequestParameters_Ljava_lang_String_ == null)
				cb_getRequestParameters_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetRequestParameters_Ljava_lang_String_);
			return cb_getRequestParameters_Ljava_lang_String_;
		}

		static IntPtr n_GetRequestParameters_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_clientId)
		{
			global::OpenId.AppAuth.IClientAuthentication __this = global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.IClientAuthentication> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string clientId = Android.Runtime.JNIEnv.GetString (native_clientId, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (__this.GetRequestParameters (clientId));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_getRequestParameters_Ljava_lang_String_;
		public unsafe global::System.Collections.Generic.IDictionary<string, string> GetRequestParameters (string clientId)
		{
			// Same lazy lookup as for getRequestHeaders, using a separate cached ID.
			if (id_getRequestParameters_Ljava_lang_String_ == IntPtr.Zero)
				id_getRequestParameters_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getRequestParameters", "(Ljava/lang/String;)Ljava/util/Map;");
			IntPtr native_clientId = JNIEnv.NewString (clientId);
			global::System.Collections.Generic.IDictionary<string, string> __ret = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getRequestParameters_Ljava_lang_String_, new JValue (native_clientId)), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_clientId);
			return __ret;
		}
		
		/// <summary>
		/// Member table keyed by the interface's Java name. java_class_ref reads the interface
		/// class from it for Validate, while ThresholdClass uses the instance's runtime class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/ClientAuthentication", typeof (IClientAuthenticationInvoker));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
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
	}
}
