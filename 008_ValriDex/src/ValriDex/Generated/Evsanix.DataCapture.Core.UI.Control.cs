using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Control {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.ui.control']/interface[@name='Control']"
	[Register ("com/evsanix/datacapture/core/ui/control/Control", "", "Evsanix.DataCapture.Core.UI.Control.IControlInvoker")]
	public partial interface IControl : IJavaObject, IJavaPeerable {
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.ui.control']/class[@name='TorchSwitchControl']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/ui/control/TorchSwitchControl", DoNotGenerateAcw=true)]
	public sealed class TorchSwitchControl : global::Java.Lang.Object, global::Evsanix.DataCapture.Core.UI.Control.IControl {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/control/TorchSwitchControl", typeof (TorchSwitchControl));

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

		internal TorchSwitchControl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.evsanix.datacapture.core.ui.control']/class[@name='TorchSwitchControl']/constructor[@name='TorchSwitchControl' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe TorchSwitchControl (global::Android.Content.Context context) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Landroid/content/Context;)V";

			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				GC.KeepAlive (context);
			}
		}
	}
}
