using System;
using Evsanix.DataCapture.Barcode.Data;
using Java.Util;

// ReSharper disable once CheckNamespace
namespace Evsanix.DataCapture.Barcode.Additions
{
  /// <summary>
  /// Converts the flag enums to and from the Java enum sets of the SDK.
  /// The stand-in Java runtime has no java.util.EnumSet, so composite types and checksums cannot be handed over.
  /// </summary>
  public static class EnumSetExtensions
  {
    public static EnumSet GetEnumSet(this CompositeType value) => throw NoEnumSets();

    public static EnumSet GetEnumSet(this Checksum value) => throw NoEnumSets();

    public static CompositeType GetCompositeType(this EnumSet value) => throw NoEnumSets();

    public static Checksum GetChecksum(this EnumSet value) => throw NoEnumSets();

    static NotSupportedException NoEnumSets() =>
      new NotSupportedException("java.util.EnumSet is not available on the stand-in Java runtime.");
  }
}
