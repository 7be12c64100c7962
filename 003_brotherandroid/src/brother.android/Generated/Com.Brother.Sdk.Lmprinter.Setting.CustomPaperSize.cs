using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Brother.Sdk.Lmprinter.Setting {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='CustomPaperSize']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/setting/CustomPaperSize", DoNotGenerateAcw=true)]
	public sealed class CustomPaperSize : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/setting/CustomPaperSize", typeof (CustomPaperSize));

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

		internal CustomPaperSize (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='CustomPaperSize']/method[@name='newRollPaperSize' and count(parameter)=3 and parameter[1][@type='float'] and parameter[2][@type='com.brother.sdk.lmprinter.setting.CustomPaperSize.Margins'] and parameter[3][@type='com.brother.sdk.lmprinter.setting.CustomPaperSize.Unit']]"
		[Register ("newRollPaperSize", "(FLcom/brother/sdk/lmprinter/setting/CustomPaperSize$Margins;Lcom/brother/sdk/lmprinter/setting/CustomPaperSize$Unit;)Lcom/brother/sdk/lmprinter/setting/CustomPaperSize;", "")]
		public static unsafe global::Com.Brother.Sdk.Lmprinter.Setting.CustomPaperSize NewRollPaperSize (float tapeWidth, global::Com.Brother.Sdk.Lmprinter.Setting.CustomPaperSize.Margins? margins, global::Com.Brother.Sdk.Lmprinter.Setting.CustomPaperSize.Unit? unit)
		{
			const string __id = "newRollPaperSize.(FLcom/brother/sdk/lmprinter/setting/CustomPaperSize$Margins;Lcom/brother/sdk/lmprinter/setting/CustomPaperSize$Unit;)Lcom/brother/sdk/lmprinter/setting/CustomPaperSize;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (tapeWidth);
				__args [1] = new JniArgumentValue ((margins == null) ? IntPtr.Zero : ((global::Java.Lang.Object) margins).Handle);
				__args [2] = new JniArgumentValue ((unit == null) ? IntPtr.Zero : ((global::Java.Lang.Object) unit).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Setting.CustomPaperSize> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (margins);
				GC.KeepAlive (unit);
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='CustomPaperSize.Margins']"
		[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/setting/CustomPaperSize$Margins", DoNotGenerateAcw=true)]
		public sealed class Margins : global::Java.Lang.Object {
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/setting/CustomPaperSize$Margins", typeof (Margins));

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

			internal Margins (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='CustomPaperSize.Margins']/constructor[@name='CustomPaperSize.Margins' and count(parameter)=4 and parameter[1][@type='float'] and parameter[2][@type='float'] and parameter[3][@type='float'] and parameter[4][@type='float']]"
			[Register (".ctor", "(FFFF)V", "")]
			public unsafe Margins (float top, float left, float bottom, float right) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				const string __id = "(FFFF)V";

				if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
					return;

				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (top);
				__args [1] = new JniArgumentValue (left);
				__args [2] = new JniArgumentValue (bottom);
				__args [3] = new JniArgumentValue (right);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='CustomPaperSize.Unit']"
		[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/setting/CustomPaperSize$Unit", DoNotGenerateAcw=true)]
		public sealed class Unit : global::Java.Lang.Enum {
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/setting/CustomPaperSize$Unit", typeof (Unit));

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

			internal Unit (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='CustomPaperSize.Unit']/field[@name='Mm']"
			[Register ("Mm")]
			public static global::Com.Brother.Sdk.Lmprinter.Setting.CustomPaperSize.Unit Mm {
				get {
					const string __id = "Mm.Lcom/brother/sdk/lmprinter/setting/CustomPaperSize$Unit;";
					var __rm = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Setting.CustomPaperSize.Unit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}
		}
	}
}
