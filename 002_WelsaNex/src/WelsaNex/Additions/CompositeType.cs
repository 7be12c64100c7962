using System;

// ReSharper disable once CheckNamespace
namespace Evsanix.DataCapture.Barcode.Data
{
  /// <summary>
  /// The composite codes (a linear code with a 2D part) that barcode capture can read.
  /// </summary>
  [Flags]
  public enum CompositeType
  {
  }

  /// <summary>
  /// The optional check digits of a symbology.
  /// </summary>
  [Flags]
  public enum Checksum
  {
  }
}
