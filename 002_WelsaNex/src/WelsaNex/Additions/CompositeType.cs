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
    None = 0,
    A = 1,
    B = 2,
    C = 4,
  }

  /// <summary>
  /// The optional check digits of a symbology.
  /// </summary>
  [Flags]
  public enum Checksum
  {
    None = 0,
    Mod10 = 1,
    Mod11 = 2,
    Mod43 = 4,
    Mod47 = 8,
  }
}
