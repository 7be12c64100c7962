using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.PushNotifications;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	/// <summary>
	/// Generates a value the platform knows: a detail of the device, the application, the server connection or the core.
	/// </summary>
	public class DefaultValuePropertyGenerator : PropertyGenerator
	{
		public DefaultValueType ValueType { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			switch (ValueType)
			{
				case DefaultValueType.PluginVersion:
					return typeof(DefaultValuePropertyGenerator).Assembly.GetName().Version.ToString();

				case DefaultValueType.CurrentLocale:
					return LocaleHelper.LocaleId;

				case DefaultValueType.NotificationToken:
					return ServiceRegistry.RequestService<IPushNotificationService>()?.NotificationToken;

				case DefaultValueType.CurrentScanner:
					return ServiceRegistry.RequestService<IScannerLogic>()?.GetCurrentScannerType().Result.ToString();

				case DefaultValueType.LoggedOnStatus:
				case DefaultValueType.CommsMessageCount:
				case DefaultValueType.BaseUrl:
					return GetServerValue(ServiceRegistry.RequestService<IServerApi>());

				case DefaultValueType.ApplicationName:
				case DefaultValueType.ApplicationDescription:
				case DefaultValueType.ApplicationId:
				case DefaultValueType.GoogleApiKey:
				case DefaultValueType.GoogleApiChannel:
				case DefaultValueType.ConfigurationVersion:
				case DefaultValueType.BuildNumber:
					return GetConfigurationValue(ServiceRegistry.RequestService<IConfigurationManager>());

				default:
					return GetDeviceValue(ServiceRegistry.RequestService<IDeviceInfoService>());
			}
		}

		private object GetServerValue(IServerApi serverApi)
		{
			if (serverApi == null)
			{
				return null;
			}

			switch (ValueType)
			{
				case DefaultValueType.LoggedOnStatus:
					return serverApi.IsAuthenticated(null);
				case DefaultValueType.CommsMessageCount:
					return serverApi.QueuedMessageCount();
				default:
					return serverApi.BaseUrl;
			}
		}

		private object GetConfigurationValue(IConfigurationManager configuration)
		{
			if (configuration == null)
			{
				return null;
			}

			switch (ValueType)
			{
				case DefaultValueType.ApplicationName:
					return configuration.CurrentApplication?.Name;
				case DefaultValueType.ApplicationDescription:
					return configuration.CurrentApplication?.Description;
				case DefaultValueType.ApplicationId:
					return configuration.CurrentApplication?.Id;
				case DefaultValueType.GoogleApiKey:
					return configuration.GoogleApiKey;
				case DefaultValueType.GoogleApiChannel:
					return configuration.GoogleApiChannel;
				case DefaultValueType.ConfigurationVersion:
					return configuration.ConfigurationVersion;
				default:
					return configuration.BuildNumber;
			}
		}

		private object GetDeviceValue(IDeviceInfoService device)
		{
			if (device == null)
			{
				return null;
			}

			switch (ValueType)
			{
				// The device is identified by its serial number (see the device_id of the authentication)
				case DefaultValueType.DeviceId:
				case DefaultValueType.SerialNumber:
					return device.SerialNumber;
				case DefaultValueType.ModelName:
					return device.ModelName;
				case DefaultValueType.Platform:
					return device.Platform;
				case DefaultValueType.IMEI:
					return device.IMEI;
				case DefaultValueType.AppVersion:
					return device.AppVersion;
				case DefaultValueType.MACAddress:
					return device.MACAddress;
				case DefaultValueType.OSVersion:
					return device.OSVersion;
				case DefaultValueType.GooglePlay:
					return device.IsGooglePlaySupported;
				case DefaultValueType.ApplicationBuildType:
					return device.ApplicationBuildType;
				case DefaultValueType.HardwareId:
					return device.HardwareId;
				case DefaultValueType.GpsSupport:
					return device.GpsSupport.ToString();
				case DefaultValueType.MobileDataEnabled:
					return device.MobileDataEnabled;
				default:
					return null;
			}
		}
	}
}
