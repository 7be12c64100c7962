using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Style {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.ui.style']/class[@name='Brush']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/ui/style/Brush", DoNotGenerateAcw=true)]
	public sealed class Brush : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/style/Brush", typeof (Brush));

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

		internal Brush (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
