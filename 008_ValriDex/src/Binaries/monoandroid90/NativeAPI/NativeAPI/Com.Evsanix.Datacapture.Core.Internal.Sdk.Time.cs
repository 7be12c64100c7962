using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Time {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.time']/class[@name='TimeInterval']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/time/TimeInterval", DoNotGenerateAcw=true)]
	public sealed class TimeInterval : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/time/TimeInterval", typeof (TimeInterval));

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

		internal TimeInterval (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.time']/class[@name='TimeInterval']/method[@name='seconds' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("seconds", "(F)Lcom/evsanix/datacapture/core/internal/sdk/time/TimeInterval;", "")]
		public static unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Time.TimeInterval Seconds (float seconds)
		{
			const string __id = "seconds.(F)Lcom/evsanix/datacapture/core/internal/sdk/time/TimeInterval;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (seconds);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Time.TimeInterval> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.time']/class[@name='TimeInterval']/method[@name='asSeconds' and count(parameter)=0]"
		[Register ("asSeconds", "()F", "")]
		public unsafe float AsSeconds ()
		{
			const string __id = "asSeconds.()F";
			return _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
		}
	}
}
