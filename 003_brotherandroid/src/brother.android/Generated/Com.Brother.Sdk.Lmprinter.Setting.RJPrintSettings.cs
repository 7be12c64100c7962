using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Brother.Sdk.Lmprinter.Setting {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='RJPrintSettings']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/setting/RJPrintSettings", DoNotGenerateAcw=true)]
	public sealed class RJPrintSettings : global::Java.Lang.Object, global::Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/setting/RJPrintSettings", typeof (RJPrintSettings));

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

		internal RJPrintSettings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='RJPrintSettings']/constructor[@name='RJPrintSettings' and count(parameter)=1 and parameter[1][@type='com.brother.sdk.lmprinter.PrinterModel']]"
		[Register (".ctor", "(Lcom/brother/sdk/lmprinter/PrinterModel;)V", "")]
		public unsafe RJPrintSettings (global::Com.Brother.Sdk.Lmprinter.PrinterModel? printerModel) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Lcom/brother/sdk/lmprinter/PrinterModel;)V";

			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((printerModel == null) ? IntPtr.Zero : ((global::Java.Lang.Object) printerModel).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				GC.KeepAlive (printerModel);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='RJPrintSettings']/method[@name='getCustomPaperSize' and count(parameter)=0]"
		public unsafe global::Com.Brother.Sdk.Lmprinter.Setting.CustomPaperSize CustomPaperSize {
			[Register ("getCustomPaperSize", "()Lcom/brother/sdk/lmprinter/setting/CustomPaperSize;", "")] get {
				const string __id = "getCustomPaperSize.()Lcom/brother/sdk/lmprinter/setting/CustomPaperSize;";
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Setting.CustomPaperSize> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='RJPrintSettings']/method[@name='setCustomPaperSize' and count(parameter)=1 and parameter[1][@type='com.brother.sdk.lmprinter.setting.CustomPaperSize']]"
			[Register ("setCustomPaperSize", "(Lcom/brother/sdk/lmprinter/setting/CustomPaperSize;)V", "")] set {
				const string __id = "setCustomPaperSize.(Lcom/brother/sdk/lmprinter/setting/CustomPaperSize;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='RJPrintSettings']/method[@name='getWorkPath' and count(parameter)=0]"
		public unsafe string WorkPath {
			[Register ("getWorkPath", "()Ljava/lang/String;", "")] get {
				const string __id = "getWorkPath.()Ljava/lang/String;";
				return JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='RJPrintSettings']/method[@name='setWorkPath' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setWorkPath", "(Ljava/lang/String;)V", "")] set {
				const string __id = "setWorkPath.(Ljava/lang/String;)V";
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
	}
}
