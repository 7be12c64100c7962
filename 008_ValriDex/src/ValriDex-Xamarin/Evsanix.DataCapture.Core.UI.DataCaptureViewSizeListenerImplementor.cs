/*
 * Turns a Java size-listener callback into a .NET event. The Java runtime calls OnSizeChanged on
 * this peer, which wraps the four arguments in a DataCaptureViewSizeEventArgs and invokes Handler
 * with the sender given at construction. __IsEmpty reports whether any delegate is still attached
 * to Handler.
 */
using System;
using Android.Runtime;
using Java.Interop;

using Object = Java.Lang.Object;

namespace Evsanix.DataCapture.Core.UI
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/interface[@name='DataCaptureViewSizeListener']"
	[global::Android.Runtime.Register ("mono/com/evsanix/datacapture/core/ui/DataCaptureViewSizeListenerImplementor")]
	sealed class IDataCaptureViewSizeListenerImplementor : Object, IDataCaptureViewSizeListener
	{
		object sender;

		public IDataCaptureViewSizeListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/evsanix/datacapture/core/ui/DataCaptureViewSizeListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			// Runs the Java no-argument constructor on the instance that StartCreateInstance
			// allocated in the base initializer, which completes the Java side of the peer.
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.ui']/interface[@name='DataCaptureViewSizeListener']/method[@name='onSizeChanged' and count(parameter)=4 and parameter[1][@type='com.evsanix.datacapture.core.ui.DataCaptureView'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		public void OnSizeChanged (global::Evsanix.DataCapture.Core.UI.DataCaptureView view, int width, int height, int screenRotation)
		{
			// Copying the delegate to a local first means a handler removed between the null check
			// and the call cannot cause a null invocation.
			EventHandler<DataCaptureViewSizeEventArgs> __h = Handler;
			if (__h != null)
				__h (sender, new DataCaptureViewSizeEventArgs (view, width, height, screenRotation));
		}

		internal static bool __IsEmpty (IDataCaptureViewSizeListenerImplementor value)
		{
			// Returns true once no delegate is attached.
			return value.Handler == null;
		}
		public EventHandler<DataCaptureViewSizeEventArgs> Handler;
	}
}
