using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/class[@name='DataCaptureView']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/ui/DataCaptureView", DoNotGenerateAcw=true)]
	public class DataCaptureView : global::Android.Widget.FrameLayout {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/DataCaptureView", typeof (DataCaptureView));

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

		protected DataCaptureView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/class[@name='DataCaptureView']/method[@name='newInstance' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.evsanix.datacapture.core.capture.DataCaptureContext']]"
		[Register ("newInstance", "(Landroid/content/Context;Lcom/evsanix/datacapture/core/capture/DataCaptureContext;)Lcom/evsanix/datacapture/core/ui/DataCaptureView;", "")]
		public static unsafe global::Evsanix.DataCapture.Core.UI.DataCaptureView Create (global::Android.Content.Context context, global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext)
		{
			const string __id = "newInstance.(Landroid/content/Context;Lcom/evsanix/datacapture/core/capture/DataCaptureContext;)Lcom/evsanix/datacapture/core/ui/DataCaptureView;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue ((dataCaptureContext == null) ? IntPtr.Zero : ((global::Java.Lang.Object) dataCaptureContext).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.DataCaptureView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (context);
				GC.KeepAlive (dataCaptureContext);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/class[@name='DataCaptureView']/method[@name='addControl' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.core.ui.control.Control']]"
		[Register ("addControl", "(Lcom/evsanix/datacapture/core/ui/control/Control;)V", "")]
		public unsafe void AddControl (global::Evsanix.DataCapture.Core.UI.Control.IControl control)
		{
			const string __id = "addControl.(Lcom/evsanix/datacapture/core/ui/control/Control;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((control == null) ? IntPtr.Zero : ((global::Java.Lang.Object) control).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (control);
			}
		}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/interface[@name='DataCaptureViewListener']"
	[Register ("com/evsanix/datacapture/core/ui/DataCaptureViewListener", "", "Evsanix.DataCapture.Core.UI.IDataCaptureViewListenerInvoker")]
	public partial interface IDataCaptureViewListener : IJavaObject, IJavaPeerable {
		[Register ("onSizeChanged", "(III)V", "GetOnSizeChanged_IIIHandler:Evsanix.DataCapture.Core.UI.IDataCaptureViewListenerInvoker, ValriDex")]
		void OnSizeChanged (int width, int height, int screenRotation);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/interface[@name='DataCaptureViewSizeListener']"
	[Register ("com/evsanix/datacapture/core/ui/DataCaptureViewSizeListener", "", "Evsanix.DataCapture.Core.UI.IDataCaptureViewSizeListenerInvoker")]
	public partial interface IDataCaptureViewSizeListener : IJavaObject, IJavaPeerable {
		[Register ("onSizeChanged", "(Lcom/evsanix/datacapture/core/ui/DataCaptureView;III)V", "GetOnSizeChanged_Lcom_evsanix_datacapture_core_ui_DataCaptureView_IIIHandler:Evsanix.DataCapture.Core.UI.IDataCaptureViewSizeListenerInvoker, ValriDex")]
		void OnSizeChanged (global::Evsanix.DataCapture.Core.UI.DataCaptureView view, int width, int height, int screenRotation);

	}
}
