using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Overlay {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.ui.overlay']/interface[@name='DataCaptureOverlay']"
	[Register ("com/evsanix/datacapture/core/ui/overlay/DataCaptureOverlay", "", "Evsanix.DataCapture.Core.UI.Overlay.IDataCaptureOverlayInvoker")]
	public partial interface IDataCaptureOverlay : IJavaObject, IJavaPeerable {
	}
}
