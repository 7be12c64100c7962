using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Async {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.common.async']/interface[@name='Callback']"
	[Register ("com/evsanix/datacapture/core/common/async/Callback", "", "")]
	public partial interface ICallback : IJavaObject, IJavaPeerable {
		[Register ("run", "(Ljava/lang/Object;)V", "")]
		void Run (global::Java.Lang.Object result);

	}
}
