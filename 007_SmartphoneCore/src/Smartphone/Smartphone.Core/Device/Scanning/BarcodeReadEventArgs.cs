using System;

namespace Smartphone.Core.Device.Scanning
{
  /// <summary>
  /// Holds arguments for the barcode read event
  /// </summary>
  public class BarcodeReadEventArgs : EventArgs
  {
    /// <summary>
    /// Constructor for BarcodeReadEventArgs
    /// </summary>
    /// <param name="buffer">The barcode</param>
    public BarcodeReadEventArgs(string buffer)
    {
      // Unparsed text as received; BarcodeData does the parsing.
      Barcode = buffer;
    }

    /// <summary>
    /// The barcode
    /// </summary>
    public string Barcode { get; private set; }
  }
}
