using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Barcode.Capture {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='SymbologySettings']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/capture/SymbologySettings", DoNotGenerateAcw=true)]
	public sealed partial class SymbologySettings : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/capture/SymbologySettings", typeof (SymbologySettings));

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
			get { return _members.ManagedPeerType; }
		}

		internal SymbologySettings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		internal unsafe global::System.Collections.Generic.ICollection<global::Java.Lang.Short> ActiveSymbolCountsInternal {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='SymbologySettings']/method[@name='getActiveSymbolCounts' and count(parameter)=0]"
			[Register ("getActiveSymbolCounts", "()Ljava/util/Set;", "")] get {
				const string __id = "getActiveSymbolCounts.()Ljava/util/Set;";
				return global::Android.Runtime.JavaSet<global::Java.Lang.Short>.FromJniHandle (_members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='SymbologySettings']/method[@name='setActiveSymbolCounts' and count(parameter)=1 and parameter[1][@type='java.util.Set&lt;java.lang.Short&gt;']]"
			[Register ("setActiveSymbolCounts", "(Ljava/util/Set;)V", "")] set {
				const string __id = "setActiveSymbolCounts.(Ljava/util/Set;)V";
				IntPtr native_value = global::Android.Runtime.JavaSet<global::Java.Lang.Short>.ToLocalJniHandle (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='SymbologySettings']/method[@name='getChecksums' and count(parameter)=0]"
		[Register ("getChecksums", "()Ljava/util/EnumSet;", "")]
		internal unsafe global::Java.Util.EnumSet ChecksumsInternal ()
		{
			const string __id = "getChecksums.()Ljava/util/EnumSet;";
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Java.Util.EnumSet> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='SymbologySettings']/method[@name='setChecksums' and count(parameter)=1 and parameter[1][@type='java.util.EnumSet&lt;com.evsanix.datacapture.barcode.data.Checksum&gt;']]"
		[Register ("setChecksums", "(Ljava/util/EnumSet;)V", "")]
		internal unsafe void ChecksumsInternal (global::Java.Util.EnumSet checksums)
		{
			const string __id = "setChecksums.(Ljava/util/EnumSet;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((checksums == null) ? IntPtr.Zero : ((global::Java.Lang.Object) checksums).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (checksums);
			}
		}
	}
}
