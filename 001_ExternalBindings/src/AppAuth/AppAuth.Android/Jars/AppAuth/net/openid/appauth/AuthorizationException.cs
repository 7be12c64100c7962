/*
 * Exposes the Java class net/openid/appauth/AuthorizationException to C# as a managed peer whose
 * properties, constructor and methods forward through JNI to the underlying Java object and
 * convert the results back. They all share the static _members table, which resolves Java fields
 * and methods from the name-and-signature strings passed to it. Strings and URIs cross the
 * boundary as JNI local references: the wrapper creates them before each call and deletes them in
 * a finally block. Managed arguments are kept alive until the Java call returns. The static
 * factories wrap Java results as managed objects, and the instance methods serialize or compare
 * the existing Java object.
 */
using System;
using Android.Runtime;
using Java.Interop;
namespace OpenId.AppAuth
{
/// <summary>
/// Binds this type to the existing Java class; DoNotGenerateAcw stops a Java callable wrapper from
/// being produced for it, so Java code keeps seeing the library's own class.
/// </summary>
[Register ("net/openid/appauth/AuthorizationException", DoNotGenerateAcw=true)]
public sealed class AuthorizationException : global::Java.Lang.Exception
{
	/// <summary>
	/// Hides the base class_ref so that code in this assembly gets the JNI class handle of
	/// AuthorizationException rather than java.lang.Exception.
	/// </summary>
	internal static new IntPtr class_ref {
		get {
			return _members.JniPeerType.PeerReference.Handle;
		}
	}

	[Register ("code")]
	public int Code {
		get {
			return _members.InstanceFields.GetInt32Value ("code.I", this);}
		set {
			_members.InstanceFields.SetValue ("code.I", this, value);}
	}

	[Register ("error")]
	public string Error {
		get {
			// GetObjectValue returns a local reference, and TransferLocalRef lets GetString
			// release it after copying the text; a null Java field gives a zero handle and
			// therefore null.
			return JNIEnv.GetString (_members.InstanceFields.GetObjectValue ("error.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);}
		set {
			// NewString makes a Java string as a local reference; once the field holds the string,
			// the local reference is no longer needed and is deleted in finally.
			var __v = JNIEnv.NewString (value);
			try {
				_members.InstanceFields.SetValue ("error.Ljava/lang/String;", this, new JniObjectReference (__v));
			} finally {
				JNIEnv.DeleteLocalRef (__v);
			}
		}
	}

	[Register ("errorDescription")]
	public string ErrorDescription {
		get {
			// Same read pattern as Error, for the errorDescription field.
			return JNIEnv.GetString (_members.InstanceFields.GetObjectValue ("errorDescription.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);}
		set {
			var __v = JNIEnv.NewString (value);
			try {
				_members.InstanceFields.SetValue ("errorDescription.Ljava/lang/String;", this, new JniObjectReference (__v));
			} finally {
				JNIEnv.DeleteLocalRef (__v);
			}
		}
	}

	[Register ("errorUri")]
	public global::Android.Net.Uri ErrorUri {
		get {
			// Wraps the field's android.net.Uri in a managed Android.Net.Uri peer and frees the
			// local reference; a null field yields null.
			return global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (_members.InstanceFields.GetObjectValue ("errorUri.Landroid/net/Uri;", this).Handle, JniHandleOwnership.TransferLocalRef);}
		set {
			// ToLocalJniHandle gives a fresh local reference to the URI (zero for null), which is
			// deleted once the field has been written.
			var __v = JNIEnv.ToLocalJniHandle (value);
			try {
				_members.InstanceFields.SetValue ("errorUri.Landroid/net/Uri;", this, new JniObjectReference (__v));
			} finally {
				JNIEnv.DeleteLocalRef (__v);
			}
		}
	}

	[Register ("type")]
	public int Type {
		get {
			// Reads the Java int field "type", using the same descriptor format as Code.
			return _members.InstanceFields.GetInt32Value ("type.I", this);}
		set {
			_members.InstanceFields.SetValue ("type.I", this, value);}
	}

	/// <summary>
	/// Single lookup table for every JNI field and method access in this class, bound to the Java
	/// class name and this managed type.
	/// </summary>
	static readonly JniPeerMembers _members = new XAPeerMembers ("net/openid/appauth/AuthorizationException", typeof (AuthorizationException));

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		get { return _members; }
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override IntPtr ThresholdClass {
		// Reports the Java class and managed type this binding covers, which the Java.Lang.Object
		// base uses when dispatching calls on this peer.
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override global::System.Type ThresholdType {
		get { return _members.ManagedPeerType; }
	}

	/// <summary>
	/// Used by the runtime to wrap an existing Java object handle, for example when GetObject in
	/// the factories below builds a peer; transfer says whether this wrapper takes ownership of the
	/// reference.
	/// </summary>
	internal AuthorizationException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
	{
	}

	[Register (".ctor", "(IILjava/lang/String;Ljava/lang/String;Landroid/net/Uri;Ljava/lang/Throwable;)V", "")]
	public unsafe AuthorizationException (int type, int code, string? error, string? errorDescription, global::Android.Net.Uri? errorUri, global::Java.Lang.Throwable? rootCause) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{
		// A non-zero handle means a Java object is already attached to this peer, so no second
		// Java instance is created.
		if (Handle != IntPtr.Zero)
			return;

		// Created before the try, so the finally can delete them; a null argument becomes a zero
		// handle, which Java receives as null.
		var __encodedError = JNIEnv.NewString (error);
		var __encodedErrorDescription = JNIEnv.NewString (errorDescription);
		try {
			const string __id = "(IILjava/lang/String;Ljava/lang/String;Landroid/net/Uri;Ljava/lang/Throwable;)V";
			// The six slots follow the JNI signature order: two ints (I I), two strings, the Uri,
			// then the Throwable; for example, type goes in slot 0 and code in slot 1.
			JniArgumentValue* __args = stackalloc JniArgumentValue [6];
			__args [0] = new JniArgumentValue (type);
			__args [1] = new JniArgumentValue (code);
			__args [2] = new JniArgumentValue (__encodedError);
			__args [3] = new JniArgumentValue (__encodedErrorDescription);
			__args [4] = new JniArgumentValue (errorUri == null ? IntPtr.Zero : ((global::Java.Lang.Object) errorUri).Handle);
			__args [5] = new JniArgumentValue (rootCause == null ? IntPtr.Zero : rootCause.Handle);
			// StartCreateInstance builds the Java object, SetHandle makes this peer own the
			// returned local reference, and FinishCreateInstance completes construction with the
			// same arguments.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		} finally {
			JNIEnv.DeleteLocalRef (__encodedError);
			JNIEnv.DeleteLocalRef (__encodedErrorDescription);
			// Keeps the managed wrappers reachable until the Java call is done, so their handles
			// stay valid while they are held in __args.
			global::System.GC.KeepAlive (errorUri);
			global::System.GC.KeepAlive (rootCause);
		}
	}

	[Register ("equals", "(Ljava/lang/Object;)Z", "")]
	public unsafe bool Equals (global::Java.Lang.Object? obj)
	{
		const string __id = "equals.(Ljava/lang/Object;)Z";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (obj == null ? IntPtr.Zero : ((global::Java.Lang.Object) obj).Handle);
			// Calls the Java equals method on the underlying object; passing null sends a Java
			// null.
			var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
			return __rm;
		} finally {
			global::System.GC.KeepAlive (obj);
		}
	}

	[Register ("fromIntent", "(Landroid/content/Intent;)Lnet/openid/appauth/AuthorizationException;", "")]
	public static unsafe global::OpenId.AppAuth.AuthorizationException? FromIntent (global::Android.Content.Intent? data)
	{
		const string __id = "fromIntent.(Landroid/content/Intent;)Lnet/openid/appauth/AuthorizationException;";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (data == null ? IntPtr.Zero : ((global::Java.Lang.Object) data).Handle);
			// Calls the static Java method with the Intent handle; GetObject takes ownership of
			// the returned local reference and returns null when Java returns null.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.AuthorizationException> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
			global::System.GC.KeepAlive (data);
		}
	}

	[Register ("fromJson", "(Ljava/lang/String;)Lnet/openid/appauth/AuthorizationException;", "")]
	public static unsafe global::OpenId.AppAuth.AuthorizationException? FromJson (string? jsonStr)
	{
		const string __id = "fromJson.(Ljava/lang/String;)Lnet/openid/appauth/AuthorizationException;";
		// The JSON text is passed as a Java string. A Java exception thrown during the call
		// reaches the caller as a managed exception, and the finally still deletes the string.
		var __encodedjsonStr = JNIEnv.NewString (jsonStr);
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (__encodedjsonStr);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.AuthorizationException> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
			JNIEnv.DeleteLocalRef (__encodedjsonStr);
		}
	}

	[Register ("fromJson", "(Lorg/json/JSONObject;)Lnet/openid/appauth/AuthorizationException;", "")]
	public static unsafe global::OpenId.AppAuth.AuthorizationException? FromJson (global::Org.Json.JSONObject? json)
	{
		// Overload told apart from the string version only by its JNI signature, which takes an
		// org.json.JSONObject handle.
		const string __id = "fromJson.(Lorg/json/JSONObject;)Lnet/openid/appauth/AuthorizationException;";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (json == null ? IntPtr.Zero : ((global::Java.Lang.Object) json).Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.AuthorizationException> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
			global::System.GC.KeepAlive (json);
		}
	}

	[Register ("fromOAuthRedirect", "(Landroid/net/Uri;)Lnet/openid/appauth/AuthorizationException;", "")]
	public static unsafe global::OpenId.AppAuth.AuthorizationException? FromOAuthRedirect (global::Android.Net.Uri? redirectUri)
	{
		const string __id = "fromOAuthRedirect.(Landroid/net/Uri;)Lnet/openid/appauth/AuthorizationException;";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (redirectUri == null ? IntPtr.Zero : ((global::Java.Lang.Object) redirectUri).Handle);
			// Passes the redirect URI handle to the static Java factory and wraps whatever
			// exception object it returns.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.AuthorizationException> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
			global::System.GC.KeepAlive (redirectUri);
		}
	}

	[Register ("fromOAuthTemplate", "(Lnet/openid/appauth/AuthorizationException;Ljava/lang/String;Ljava/lang/String;Landroid/net/Uri;)Lnet/openid/appauth/AuthorizationException;", "")]
	public static unsafe global::OpenId.AppAuth.AuthorizationException? FromOAuthTemplate (global::OpenId.AppAuth.AuthorizationException? ex, string? errorOverride, string? errorDescriptionOverride, global::Android.Net.Uri? errorUriOverride)
	{
		// Four arguments: the template exception handle, two override strings converted to Java
		// strings, and the override URI handle; the finally frees both strings and keeps the
		// object arguments alive.
		const string __id = "fromOAuthTemplate.(Lnet/openid/appauth/AuthorizationException;Ljava/lang/String;Ljava/lang/String;Landroid/net/Uri;)Lnet/openid/appauth/AuthorizationException;";
		var __encodederrorOverride = JNIEnv.NewString (errorOverride);
		var __encodederrorDescriptionOverride = JNIEnv.NewString (errorDescriptionOverride);
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue (ex == null ? IntPtr.Zero : ex.Handle);
			__args [1] = new JniArgumentValue (__encodederrorOverride);
			__args [2] = new JniArgumentValue (__encodederrorDescriptionOverride);
			__args [3] = new JniArgumentValue (errorUriOverride == null ? IntPtr.Zero : ((global::Java.Lang.Object) errorUriOverride).Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.AuthorizationException> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
			JNIEnv.DeleteLocalRef (__encodederrorOverride);
			JNIEnv.DeleteLocalRef (__encodederrorDescriptionOverride);
			global::System.GC.KeepAlive (ex);
			global::System.GC.KeepAlive (errorUriOverride);
		}
	}

	[Register ("fromTemplate", "(Lnet/openid/appauth/AuthorizationException;Ljava/lang/Throwable;)Lnet/openid/appauth/AuthorizationException;", "")]
	public static unsafe global::OpenId.AppAuth.AuthorizationException? FromTemplate (global::OpenId.AppAuth.AuthorizationException? ex, global::Java.Lang.Throwable? rootCause)
	{
		const string __id = "fromTemplate.(Lnet/openid/appauth/AuthorizationException;Ljava/lang/Throwable;)Lnet/openid/appauth/AuthorizationException;";
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			// Passes the template exception and root cause as raw handles, zero for null, and
			// wraps the returned Java exception.
			__args [0] = new JniArgumentValue (ex == null ? IntPtr.Zero : ex.Handle);
			__args [1] = new JniArgumentValue (rootCause == null ? IntPtr.Zero : rootCause.Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::OpenId.AppAuth.AuthorizationException> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
			global::System.GC.KeepAlive (ex);
			global::System.GC.KeepAlive (rootCause);
		}
	}

	[Register ("hashCode", "()I", "")]
	public override unsafe int GetHashCode ()
	{
		const string __id = "hashCode.()I";
		// Replaces the managed hash code with the Java hashCode result; the argument pointer is
		// null because the Java method takes no parameters.
		var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
		return __rm;
	}

	[Register ("toIntent", "()Landroid/content/Intent;", "")]
	public unsafe global::Android.Content.Intent? ToIntent ()
	{
		const string __id = "toIntent.()Landroid/content/Intent;";
		try {
			// Calls the Java toIntent method and wraps the returned Intent, or returns null when
			// Java returns null.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
		}
	}

	[Register ("toJson", "()Lorg/json/JSONObject;", "")]
	public unsafe global::Org.Json.JSONObject? ToJson ()
	{
		const string __id = "toJson.()Lorg/json/JSONObject;";
		try {
			// Wraps the JSONObject returned by the Java toJson method as a managed
			// Org.Json.JSONObject.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
		}
	}

	[Register ("toJsonString", "()Ljava/lang/String;", "")]
	public unsafe string? ToJsonString ()
	{
		const string __id = "toJsonString.()Ljava/lang/String;";
		try {
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// Copies the returned Java string into a managed string and releases the local
			// reference.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
		}
	}

	[Register ("toString", "()Ljava/lang/String;", "")]
	public override unsafe string? ToString ()
	{
		const string __id = "toString.()Ljava/lang/String;";
		try {
			// Replaces the managed ToString with the Java toString text of the underlying object.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
		}
	}

}
}
