using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Capture {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.capture']/interface[@name='DataCaptureContextListener']"
	[Register ("com/evsanix/datacapture/core/capture/DataCaptureContextListener", "", "")]
	public partial interface IDataCaptureContextListener : IJavaObject, IJavaPeerable {
		[Register ("onFrameSourceChanged", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;Lcom/evsanix/datacapture/core/source/FrameSource;)V", "")]
		void OnFrameSourceChanged (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext, global::Evsanix.DataCapture.Core.Source.IFrameSource frameSource);

		[Register ("onModeAdded", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;Lcom/evsanix/datacapture/core/capture/DataCaptureMode;)V", "")]
		void OnModeAdded (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext, global::Evsanix.DataCapture.Core.Capture.IDataCaptureMode mode);

		[Register ("onModeRemoved", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;Lcom/evsanix/datacapture/core/capture/DataCaptureMode;)V", "")]
		void OnModeRemoved (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext, global::Evsanix.DataCapture.Core.Capture.IDataCaptureMode mode);

		[Register ("onObservationStarted", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;)V", "")]
		void OnObservationStarted (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext);

		[Register ("onObservationStopped", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;)V", "")]
		void OnObservationStopped (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext);

		[Register ("onStatusChanged", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;Lcom/evsanix/datacapture/core/common/ContextStatus;)V", "")]
		void OnStatusChanged (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext, global::Evsanix.DataCapture.Core.Common.ContextStatus contextStatus);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.capture']/interface[@name='DataCaptureContextFrameListener']"
	[Register ("com/evsanix/datacapture/core/capture/DataCaptureContextFrameListener", "", "")]
	public partial interface IDataCaptureContextFrameListener : IJavaObject, IJavaPeerable {
		[Register ("onFrameProcessingFinished", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;Lcom/evsanix/datacapture/core/data/FrameData;)V", "")]
		void OnFrameProcessingFinished (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext, global::Evsanix.DataCapture.Core.Data.IFrameData frame);

		[Register ("onFrameProcessingStarted", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;Lcom/evsanix/datacapture/core/data/FrameData;)V", "")]
		void OnFrameProcessingStarted (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext, global::Evsanix.DataCapture.Core.Data.IFrameData frame);

		[Register ("onObservationStarted", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;)V", "")]
		void OnObservationStarted (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext);

		[Register ("onObservationStopped", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;)V", "")]
		void OnObservationStopped (global::Evsanix.DataCapture.Core.Capture.DataCaptureContext dataCaptureContext);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.capture']/interface[@name='DataCaptureMode']"
	[Register ("com/evsanix/datacapture/core/capture/DataCaptureMode", "", "")]
	public partial interface IDataCaptureMode : IJavaObject, IJavaPeerable {
	}
}
