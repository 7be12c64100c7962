/*
 * Lets a MapPointInfo travel inside an Android Parcel, for example in Intent extras or Bundles.
 * WriteToParcel flattens the point into a fixed sequence of primitives. The Parcel constructor,
 * reached through CreateFromParcel on the exported CREATOR instance, reads them back in the same
 * order.
 */
using Android.OS;
using Smartphone.Core.Framework;
using IntPtr = System.IntPtr;
using Object = System.Object;

namespace Smartphone.App.Android.Business.Tasks.Model;

public class MapPointInfoParceable : Java.Lang.Object, IParcelable, IParcelableCreator
{
    /// <summary>
    /// Android looks up a static CREATOR field to rebuild parcelled objects. This instance carries
    /// no point and serves only as that factory.
    /// </summary>
    [Java.Interop.ExportFieldAttribute("CREATOR")]
    public static MapPointInfoParceable InititalizeCreator()
    {
        return new MapPointInfoParceable();
    }

    private MapPointInfo _mapPoint;
        

    public MapPointInfoParceable(MapPointInfo info)
    {
        _mapPoint = info;
    }

    protected MapPointInfoParceable()
    {
    }

    /// <summary>
    /// Reads must mirror WriteToParcel exactly: two doubles, four strings, then the flag as an int.
    /// Changing one side alone shifts every later field.
    /// </summary>
    protected MapPointInfoParceable(Parcel sourceParcel)
    {
        _mapPoint = new MapPointInfo
        {
            Latitude = sourceParcel.ReadDouble(),
            Longitude = sourceParcel.ReadDouble(),
            Name = sourceParcel.ReadString(),
            Detail = sourceParcel.ReadString(),
            Subtitle = sourceParcel.ReadString(),
            PinText = sourceParcel.ReadString(),
            Flag = (PinFlag)sourceParcel.ReadInt()
        };
    }

    public MapPointInfo MapPoint
    {
        get => _mapPoint;
    }

    public new int DescribeContents()
    {
        return 0;
    }

    /// <summary>
    /// _mapPoint is read without a null check, so an instance made by the parameterless constructor
    /// must not be written.
    /// </summary>
    public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
    {
        dest.WriteDouble(_mapPoint.Latitude);
        dest.WriteDouble(_mapPoint.Longitude);
        dest.WriteString(_mapPoint.Name);
        dest.WriteString(_mapPoint.Detail);
        dest.WriteString(_mapPoint.Subtitle);
        dest.WriteString(_mapPoint.PinText);
        dest.WriteInt((int)_mapPoint.Flag);

    }
    public new Java.Lang.Object CreateFromParcel(Parcel source)
    {
        return new MapPointInfoParceable(source);
    }

    /// <summary>
    /// Returns an empty typed array of the requested length for the framework to fill.
    /// </summary>
    public new Java.Lang.Object[] NewArray(int size)
    {
        Java.Lang.Object[] obj = new MapPointInfoParceable[size];
        return obj;
    }
}
