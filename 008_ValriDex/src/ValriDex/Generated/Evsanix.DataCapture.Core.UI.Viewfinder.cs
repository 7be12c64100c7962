using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Viewfinder {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.ui.viewfinder']/interface[@name='Viewfinder']"
	[Register ("com/evsanix/datacapture/core/ui/viewfinder/Viewfinder", "", "Evsanix.DataCapture.Core.UI.Viewfinder.IViewfinderInvoker")]
	public partial interface IViewfinder : IJavaObject, IJavaPeerable {
		[Register ("_viewfinderImpl", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;", "Get_viewfinderImplHandler:Evsanix.DataCapture.Core.UI.Viewfinder.IViewfinderInvoker, ValriDex")]
		global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder.NativeViewfinder _viewfinderImpl ();

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.ui.viewfinder']/class[@name='RectangularViewfinderStyle']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderStyle", DoNotGenerateAcw=true)]
	public sealed class RectangularViewfinderStyle : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderStyle", typeof (RectangularViewfinderStyle));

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

		internal RectangularViewfinderStyle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.ui.viewfinder']/class[@name='RectangularViewfinderLineStyle']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderLineStyle", DoNotGenerateAcw=true)]
	public sealed class RectangularViewfinderLineStyle : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderLineStyle", typeof (RectangularViewfinderLineStyle));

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

		internal RectangularViewfinderLineStyle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
