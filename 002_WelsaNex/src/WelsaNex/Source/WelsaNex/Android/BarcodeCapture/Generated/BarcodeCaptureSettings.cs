using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Barcode.Capture {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/capture/BarcodeCaptureSettings", DoNotGenerateAcw=true)]
	public sealed partial class BarcodeCaptureSettings : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/capture/BarcodeCaptureSettings", typeof (BarcodeCaptureSettings));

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

		internal BarcodeCaptureSettings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/constructor[@name='BarcodeCaptureSettings' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe BarcodeCaptureSettings () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "()V";

			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		internal unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Time.TimeInterval CodeDuplicateFilterInternal {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/method[@name='getCodeDuplicateFilter' and count(parameter)=0]"
			[Register ("getCodeDuplicateFilter", "()Lcom/evsanix/datacapture/core/internal/sdk/time/TimeInterval;", "")] get {
				const string __id = "getCodeDuplicateFilter.()Lcom/evsanix/datacapture/core/internal/sdk/time/TimeInterval;";
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Time.TimeInterval> (_members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/method[@name='setCodeDuplicateFilter' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.core.internal.sdk.time.TimeInterval']]"
			[Register ("setCodeDuplicateFilter", "(Lcom/evsanix/datacapture/core/internal/sdk/time/TimeInterval;)V", "")] set {
				const string __id = "setCodeDuplicateFilter.(Lcom/evsanix/datacapture/core/internal/sdk/time/TimeInterval;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

		internal unsafe global::Java.Util.EnumSet EnabledCompositeTypesInternal {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/method[@name='getEnabledCompositeTypes' and count(parameter)=0]"
			[Register ("getEnabledCompositeTypes", "()Ljava/util/EnumSet;", "")] get {
				const string __id = "getEnabledCompositeTypes.()Ljava/util/EnumSet;";
				return global::Java.Lang.Object.GetObject<global::Java.Util.EnumSet> (_members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/method[@name='setEnabledCompositeTypes' and count(parameter)=1 and parameter[1][@type='java.util.EnumSet&lt;com.evsanix.datacapture.barcode.data.CompositeType&gt;']]"
			[Register ("setEnabledCompositeTypes", "(Ljava/util/EnumSet;)V", "")] set {
				const string __id = "setEnabledCompositeTypes.(Ljava/util/EnumSet;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/method[@name='enableSymbologies' and count(parameter)=1 and parameter[1][@type='java.util.EnumSet&lt;com.evsanix.datacapture.barcode.data.CompositeType&gt;']]"
		[Register ("enableSymbologies", "(Ljava/util/EnumSet;)V", "")]
		internal unsafe void EnableSymbologiesInternal (global::Java.Util.EnumSet compositeTypes)
		{
			const string __id = "enableSymbologies.(Ljava/util/EnumSet;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((compositeTypes == null) ? IntPtr.Zero : ((global::Java.Lang.Object) compositeTypes).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (compositeTypes);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/method[@name='enableSymbology' and count(parameter)=2 and parameter[1][@type='com.evsanix.datacapture.barcode.data.Symbology'] and parameter[2][@type='boolean']]"
		[Register ("enableSymbology", "(Lcom/evsanix/datacapture/barcode/data/Symbology;Z)V", "")]
		public unsafe void EnableSymbology (global::Evsanix.DataCapture.Barcode.Data.Symbology symbology, bool enabled)
		{
			const string __id = "enableSymbology.(Lcom/evsanix/datacapture/barcode/data/Symbology;Z)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((symbology == null) ? IntPtr.Zero : ((global::Java.Lang.Object) symbology).Handle);
				__args [1] = new JniArgumentValue (enabled);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (symbology);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/method[@name='getSymbologySettings' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.barcode.data.Symbology']]"
		[Register ("getSymbologySettings", "(Lcom/evsanix/datacapture/barcode/data/Symbology;)Lcom/evsanix/datacapture/barcode/capture/SymbologySettings;", "")]
		public unsafe global::Evsanix.DataCapture.Barcode.Capture.SymbologySettings GetSymbologySettings (global::Evsanix.DataCapture.Barcode.Data.Symbology symbology)
		{
			const string __id = "getSymbologySettings.(Lcom/evsanix/datacapture/barcode/data/Symbology;)Lcom/evsanix/datacapture/barcode/capture/SymbologySettings;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((symbology == null) ? IntPtr.Zero : ((global::Java.Lang.Object) symbology).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Capture.SymbologySettings> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (symbology);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureSettings;", "")]
		internal static unsafe global::Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureSettings FromJsonInternal (string jsonData)
		{
			const string __id = "fromJson.(Ljava/lang/String;)Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureSettings;";
			IntPtr native_jsonData = JNIEnv.NewString (jsonData);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_jsonData);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureSettings> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_jsonData);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/method[@name='updateFromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("updateFromJson", "(Ljava/lang/String;)V", "")]
		internal unsafe void UpdateFromJsonInternal (string jsonData)
		{
			const string __id = "updateFromJson.(Ljava/lang/String;)V";
			IntPtr native_jsonData = JNIEnv.NewString (jsonData);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_jsonData);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_jsonData);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/method[@name='getProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getProperty", "(Ljava/lang/String;)Ljava/lang/Object;", "")]
		internal unsafe global::Java.Lang.Object GetPropertyInternal (string name)
		{
			const string __id = "getProperty.(Ljava/lang/String;)Ljava/lang/Object;";
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/class[@name='BarcodeCaptureSettings']/method[@name='setProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Object']]"
		[Register ("setProperty", "(Ljava/lang/String;Ljava/lang/Object;)V", "")]
		internal unsafe void SetPropertyInternal (string name, global::Java.Lang.Object value)
		{
			const string __id = "setProperty.(Ljava/lang/String;Ljava/lang/Object;)V";
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_name);
				__args [1] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
				GC.KeepAlive (value);
			}
		}
	}
}
