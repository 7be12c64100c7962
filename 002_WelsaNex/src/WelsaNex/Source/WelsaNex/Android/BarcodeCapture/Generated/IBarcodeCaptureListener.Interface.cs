using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Barcode.Capture {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.barcode.capture']/interface[@name='BarcodeCaptureListener']"
	[Register ("com/evsanix/datacapture/barcode/capture/BarcodeCaptureListener", "", "Evsanix.DataCapture.Barcode.Capture.IBarcodeCaptureListenerInvoker")]
	public partial interface IBarcodeCaptureListener : IJavaObject, IJavaPeerable {
		[Register ("onBarcodeScanned", "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureSession;Lcom/evsanix/datacapture/core/data/FrameData;)V", "GetOnBarcodeScanned_Lcom_evsanix_datacapture_barcode_capture_BarcodeCapture_Lcom_evsanix_datacapture_barcode_capture_BarcodeCaptureSession_Lcom_evsanix_datacapture_core_data_FrameData_Handler:Evsanix.DataCapture.Barcode.Capture.IBarcodeCaptureListenerInvoker, WelsaNex")]
		void OnBarcodeScanned (global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture barcodeCapture, global::Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureSession session, global::Evsanix.DataCapture.Core.Data.IFrameData frameData);

		[Register ("onObservationStarted", "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;)V", "GetOnObservationStarted_Lcom_evsanix_datacapture_barcode_capture_BarcodeCapture_Handler:Evsanix.DataCapture.Barcode.Capture.IBarcodeCaptureListenerInvoker, WelsaNex")]
		void OnObservationStarted (global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture barcodeCapture);

		[Register ("onObservationStopped", "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;)V", "GetOnObservationStopped_Lcom_evsanix_datacapture_barcode_capture_BarcodeCapture_Handler:Evsanix.DataCapture.Barcode.Capture.IBarcodeCaptureListenerInvoker, WelsaNex")]
		void OnObservationStopped (global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture barcodeCapture);

		[Register ("onSessionUpdated", "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureSession;Lcom/evsanix/datacapture/core/data/FrameData;)V", "GetOnSessionUpdated_Lcom_evsanix_datacapture_barcode_capture_BarcodeCapture_Lcom_evsanix_datacapture_barcode_capture_BarcodeCaptureSession_Lcom_evsanix_datacapture_core_data_FrameData_Handler:Evsanix.DataCapture.Barcode.Capture.IBarcodeCaptureListenerInvoker, WelsaNex")]
		void OnSessionUpdated (global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture barcodeCapture, global::Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureSession session, global::Evsanix.DataCapture.Core.Data.IFrameData frameData);

	}
}
