/*
 * Defines four immutable EventArgs types that carry listener callback arguments to .NET handlers.
 * The scan and session-update types hold the capture, session and frame data, while the two
 * observation types hold only the capture. Each value is stored by the constructor without checks
 * and exposed through a getter-only property.
 */
using System;
using Evsanix.DataCapture.Core.Data;

namespace Evsanix.DataCapture.Barcode.Capture {

	/// <summary>
	/// The fields are assigned only in the constructor, so an instance never changes after
	/// creation, and null arguments are stored as given.
	/// </summary>
	public class BarcodeScannedEventArgs : EventArgs {
		private BarcodeCapture barcodeCapture;
		private BarcodeCaptureSession session;
		private IFrameData frameData;

		public BarcodeCapture BarcodeCapture { get { return this.barcodeCapture; } }
		public BarcodeCaptureSession Session { get { return this.session; } }
		public IFrameData FrameData { get { return this.frameData; } }

		public BarcodeScannedEventArgs(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData frameData)
		{
			this.barcodeCapture = barcodeCapture;
			this.session = session;
			this.frameData = frameData;
		}
	}

	public class ObservationStartedEventArgs : EventArgs {
		private BarcodeCapture barcodeCapture;

		public BarcodeCapture BarcodeCapture { get { return this.barcodeCapture; } }
	
		public ObservationStartedEventArgs(BarcodeCapture barcodeCapture)
		{
			this.barcodeCapture = barcodeCapture;
		}
	}

	public class ObservationStoppedEventArgs : EventArgs {
		private BarcodeCapture barcodeCapture;

		public BarcodeCapture BarcodeCapture { get { return this.barcodeCapture; } }
	
		public ObservationStoppedEventArgs(BarcodeCapture barcodeCapture)
		{
			this.barcodeCapture = barcodeCapture;
		}
	}

	/// <summary>
	/// This has the same shape as BarcodeScannedEventArgs but is a distinct type, so handlers for
	/// session updates and scans cannot be swapped by mistake.
	/// </summary>
	public class SessionUpdatedEventArgs : EventArgs {
		private BarcodeCapture barcodeCapture;
		private BarcodeCaptureSession session;
		private IFrameData frameData;

		public BarcodeCapture BarcodeCapture { get { return this.barcodeCapture; } }
		public BarcodeCaptureSession Session { get { return this.session; } }
		public IFrameData FrameData { get { return this.frameData; } }

		public SessionUpdatedEventArgs(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData frameData)
		{
			this.barcodeCapture = barcodeCapture;
			this.session = session;
			this.frameData = frameData;
		}
	}

}
