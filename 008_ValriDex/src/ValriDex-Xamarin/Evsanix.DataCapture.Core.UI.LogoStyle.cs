/*
 * Exposes a Java enum to .NET. Each static property reads the matching Java static field and wraps
 * it as a managed peer. ValueOf and Values call the Java enum's own static methods. All lookups go
 * through the shared _members table, built from the Java class name, so the field and method
 * signature strings must match that class exactly.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

using Object = Java.Lang.Object;

namespace Evsanix.DataCapture.Core.UI {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/class[@name='LogoStyle']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/ui/LogoStyle", DoNotGenerateAcw=true)]
	public sealed class LogoStyle : global::Java.Lang.Enum {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/class[@name='LogoStyle']/field[@name='EXTENDED']"
		[Register ("EXTENDED")]
		public static LogoStyle Extended {
			get {
				// Reads the Java static field again on every access instead of caching it. The
				// part after the dot is the field's JNI type signature.
				return Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.UI.LogoStyle> (_members.StaticFields.GetObjectValue ("EXTENDED.Lcom/evsanix/datacapture/core/ui/LogoStyle;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/class[@name='LogoStyle']/field[@name='MINIMAL']"
		[Register ("MINIMAL")]
		public static LogoStyle Minimal {
			get {
				return Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.UI.LogoStyle> (_members.StaticFields.GetObjectValue ("MINIMAL.Lcom/evsanix/datacapture/core/ui/LogoStyle;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer says whether this object takes over ownership
		/// of that reference.
		/// </summary>
		internal LogoStyle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/class[@name='LogoStyle']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/ui/LogoStyle;", "")]
		public static unsafe LogoStyle ValueOf (string name)
		{
			// Creates a Java string as a local reference, which the finally block releases even
			// when the call throws.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/ui/LogoStyle;", __args);
				// TransferLocalRef hands the returned local reference to the wrapper, so this
				// method does not delete it.
				return Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.UI.LogoStyle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/class[@name='LogoStyle']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/evsanix/datacapture/core/ui/LogoStyle;", "")]
		public static unsafe LogoStyle[] Values ()
		{
			// Calls values() with null arguments because it takes none, then converts the returned
			// Java array into a managed LogoStyle array and lets the conversion take the local
			// reference.
			return (LogoStyle[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/evsanix/datacapture/core/ui/LogoStyle;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (LogoStyle));
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/LogoStyle", typeof (LogoStyle));
	}
}
