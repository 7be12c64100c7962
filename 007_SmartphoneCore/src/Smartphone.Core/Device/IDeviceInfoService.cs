/*
 * Device and app facts such as model, serial number, platform, OS and app version and hardware
 * ids, plus GPS support and folder paths; brightness and orientation are the settable state.
 */
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Device.Gps;


namespace Smartphone.Core.Device
{
    public interface IDeviceInfoService
    {
        string ModelName { get; }
        string SerialNumber { get; }
        string Platform { get; }
        string OSVersion { get; }
        string IMEI { get; }
        string AppVersion { get; }
        string HardwareId { get; }

        GpsStatus GpsSupport { get; }
        bool MobileDataEnabled { get; }

        void SetBrightness(int percentage);

        int GetBrightness();

        OrientationMode OrientationMode { get; set; }
		string MACAddress { get; }

        string PublicFolderPath { get; }
        string PrivateFolderPath { get; }
        bool IsPublicFolderSupported { get; }
        bool IsGooglePlaySupported { get; }
        string ApplicationBuildType { get; }

    }
}
