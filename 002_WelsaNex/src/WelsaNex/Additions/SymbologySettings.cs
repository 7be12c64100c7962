/*
 * Converts native symbology settings to .NET types both ways: Java short sets to short
 * collections, and checksum enum sets to a Checksum value.
 */
using System.Collections.Generic;
using System.Linq;
using Evsanix.DataCapture.Barcode.Capture;
using Evsanix.DataCapture.Barcode.Additions;
using Evsanix.DataCapture.Barcode.Data;
using Java.Util;

// ReSharper disable once CheckNamespace
namespace Evsanix.DataCapture.Barcode.Capture
{
  public sealed partial class SymbologySettings
  {
    public ICollection<short> ActiveSymbolCounts
    {
      // Builds a new set, so changes to the returned collection take effect only once it is
      // assigned back.
      get => ActiveSymbolCountsInternal.Select(s => s.ShortValue()).ToHashSet();
      set => ActiveSymbolCountsInternal = value.Select(s => new Java.Lang.Short(s)).ToHashSet();
    }

    public Checksum Checksums
    {
      get => ChecksumsInternal().GetChecksum();
      set => ChecksumsInternal(value.GetEnumSet());
    }
  }
}
