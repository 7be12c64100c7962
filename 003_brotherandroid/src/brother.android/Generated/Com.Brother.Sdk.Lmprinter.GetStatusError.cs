/*
 * Wraps a Java error object from a status query so .NET can read it: the error code, a recovery
 * suggestion string and a map of extra details. Each property calls the matching Java getter
 * through the class's peer table and converts the result. The nested ErrorCode class exposes the
 * Java enum's three constants plus valueOf and values. GetStatusError also implements IError, so
 * code that handles errors in general can receive it. Like the other wrappers, it is only ever
 * created around an existing Java reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Android.Runtime;
using Java.Interop;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using Java.Lang;


using System.Threading;

namespace Com.Brother.Sdk.Lmprinter {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusError']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/GetStatusError", DoNotGenerateAcw=true)]
	public sealed class GetStatusError : global::Java.Lang.Object, global::Com.Brother.Sdk.Lmprinter.IError {
		/// <summary>
		/// Raw JNI handle of the bound Java error class.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}


		/// <summary>
		/// Peer table that every getter below resolves its "name.signature" id through.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/GetStatusError", typeof (GetStatusError));


		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Threshold class and type tell the base binding which Java class and managed type this
		/// wrapper stands for.
		/// </summary>
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}
		
		/// <summary>
		/// Used by the runtime when a Java method, such as the status result's error getter,
		/// returns this object.
		/// </summary>
		internal GetStatusError (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusError']/method[@name='getCode' and count(parameter)=0]"
		public unsafe global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode Code {
			[Register ("getCode", "()Lcom/brother/sdk/lmprinter/GetStatusError$ErrorCode;", "")] get {
				const string __id = "getCode.()Lcom/brother/sdk/lmprinter/GetStatusError$ErrorCode;";
				try {
					// The Java getter is called on this instance, and the returned enum constant
					// is wrapped with ownership of its local reference.
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode> (_members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusError']/method[@name='getErrorRecoverySuggestion' and count(parameter)=0]"
		public unsafe string ErrorRecoverySuggestion {
			[Register ("getErrorRecoverySuggestion", "()Ljava/lang/String;", "")] get {
				// The string is copied into .NET and the local reference freed. A null Java string
				// gives null.
				return global::Android.Runtime.JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod ("getErrorRecoverySuggestion.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusError']/method[@name='getErrorUserInfo' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IDictionary<global::Java.Lang.Object, global::Java.Lang.Object> ErrorUserInfo {
			[Register ("getErrorUserInfo", "()Ljava/util/Map;", "")] get {
				// FromJniHandle wraps the returned java.util.Map as an IDictionary whose keys and
				// values stay Java objects, so callers must cast or convert them. Entries are read
				// through JNI from the Java map.
				return global::Android.Runtime.JavaDictionary<global::Java.Lang.Object, global::Java.Lang.Object>.FromJniHandle (_members.InstanceMethods.InvokeAbstractObjectMethod ("getErrorUserInfo.()Ljava/util/Map;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Java enum of status-query error codes with three constants, each read from a Java static
		/// field when accessed.
		/// </summary>
		[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/GetStatusError$ErrorCode", DoNotGenerateAcw=true)]
		public sealed class ErrorCode : global::Java.Lang.Enum {

			/// <summary>
			/// This table is for the nested enum class and hides the outer GetStatusError table
			/// inside ErrorCode.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/GetStatusError$ErrorCode", typeof (ErrorCode));

			// Metadata.xml XPath field reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusError.ErrorCode']/field[@name='NoError']"
			[Register ("NoError")]
			public static global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode NoError {
				get {
					// The id joins the Java field name with its type signature. The $ marks the
					// nested class.
					const string __id = "NoError.Lcom/brother/sdk/lmprinter/GetStatusError$ErrorCode;";
					var __rm = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusError.ErrorCode']/field[@name='PrinterNotFound']"
			[Register ("PrinterNotFound")]
			public static global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode PrinterNotFound {
				get {
					const string __id = "PrinterNotFound.Lcom/brother/sdk/lmprinter/GetStatusError$ErrorCode;";
					var __rm = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusError.ErrorCode']/field[@name='Timeout']"
			[Register ("Timeout")]
			public static global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode Timeout {
				get {
					const string __id = "Timeout.Lcom/brother/sdk/lmprinter/GetStatusError$ErrorCode;";
					var __rm = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Handle of the nested enum class.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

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
				get {
					return _members.ManagedPeerType;
				}
			}
			
			/// <summary>
			/// Wraps an existing enum constant reference. Callers do not construct codes.
			/// </summary>
			internal ErrorCode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusError.ErrorCode']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/brother/sdk/lmprinter/GetStatusError$ErrorCode;", "")]
			public static unsafe global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode ValueOf (string? name)
			{
				const string __id = "valueOf.(Ljava/lang/String;)Lcom/brother/sdk/lmprinter/GetStatusError$ErrorCode;";
				// For example, "Timeout" returns the Timeout constant. Java throws
				// IllegalArgumentException for a name it does not know and NullPointerException
				// for null.
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Frees the temporary name string even when valueOf throws.
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='GetStatusError.ErrorCode']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/brother/sdk/lmprinter/GetStatusError$ErrorCode;", "")]
			public static unsafe global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode[] Values ()
			{
				const string __id = "values.()[Lcom/brother/sdk/lmprinter/GetStatusError$ErrorCode;";
				try {
					// Copies the Java array of constants into a new managed array, in the Java
					// declaration order.
					return (global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod (__id, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Brother.Sdk.Lmprinter.GetStatusError.ErrorCode));
				} finally {
				}
			}

		}
	}
}
