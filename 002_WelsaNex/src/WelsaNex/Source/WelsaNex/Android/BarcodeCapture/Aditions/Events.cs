using System;
using Evsanix.DataCapture.Core.Data;

namespace Evsanix.DataCapture.Barcode.Capture {

	public class BarcodeScannedEventArgs : EventArgs {
		private BarcodeCapture barcodeCapture;
		private BarcodeCaptureSession session;
		private IFrameData frameData;

		public BarcodeScannedEventArgs(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData frameData)
		{
			this.barcodeCapture = barcodeCapture;
			this.session = session;
			this.frameData = frameData;
		}
	}

	public class ObservationStartedEventArgs : EventArgs {
		private BarcodeCapture barcodeCapture;
	
		public ObservationStartedEventArgs(BarcodeCapture barcodeCapture)
		{
			this.barcodeCapture = barcodeCapture;
		}
	}

	public class ObservationStoppedEventArgs : EventArgs {
		private BarcodeCapture barcodeCapture;
	
		public ObservationStoppedEventArgs(BarcodeCapture barcodeCapture)
		{
			this.barcodeCapture = barcodeCapture;
		}
	}

	public class SessionUpdatedEventArgs : EventArgs {
		private BarcodeCapture barcodeCapture;
		private BarcodeCaptureSession session;
		private IFrameData frameData;

		public SessionUpdatedEventArgs(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData frameData)
		{
			this.barcodeCapture = barcodeCapture;
			this.session = session;
			this.frameData = frameData;
		}
	}

}
