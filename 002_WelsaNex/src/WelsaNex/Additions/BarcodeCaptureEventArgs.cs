/*
 * Bundles the barcode capture instance, its session and the frame data into one read-only
 * EventArgs object, so a single event argument can hand all three to handlers.
 */
using System;
using Evsanix.DataCapture.Core.Data;

// ReSharper disable once CheckNamespace
namespace Evsanix.DataCapture.Barcode.Capture
{
  public class BarcodeCaptureEventArgs : EventArgs
  {
    private readonly BarcodeCapture barcodeCapture;
    private readonly BarcodeCaptureSession session;
    private readonly IFrameData frameData;

    public BarcodeCapture BarcodeCapture => this.barcodeCapture;
    public BarcodeCaptureSession Session => this.session;
    public IFrameData FrameData => this.frameData;

    /// <summary>
    /// Stores the arguments as given, without null checks.
    /// </summary>
    public BarcodeCaptureEventArgs(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData frameData)
    {
      this.barcodeCapture = barcodeCapture;
      this.session = session;
      this.frameData = frameData;
    }
  }
}
