using Android.OS;
using Android.Runtime;
using Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers;

namespace Smartphone.App.Android.UI.Ar
{
    /// <summary>
    /// A volume option passed to the AR activity and the volume chosen there passed back, carried in an intent.
    /// </summary>
    public class VolumeParcelable : Java.Lang.Object, IParcelable
    {
        public VolumeParcelable(VolumeOption option)
        {
            ActualVolume = new Volume
            {
                Name = option.Name,
                Depth = option.Length,
                Width = option.Width,
                Height = option.Height,
                TotalVolume = option.Length * option.Width * option.Height
            };
        }

        public Volume ActualVolume { get; }

        public int DescribeContents()
        {
            return 0;
        }

        public void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags)
        {
            dest.WriteString(ActualVolume.Name);
            dest.WriteDouble(ActualVolume.Depth);
            dest.WriteDouble(ActualVolume.Width);
            dest.WriteDouble(ActualVolume.Height);
            dest.WriteDouble(ActualVolume.TotalVolume);
        }
    }
}
