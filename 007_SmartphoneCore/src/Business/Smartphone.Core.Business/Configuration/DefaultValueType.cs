/*
 * Names the device, application and environment values that can be used as defaults. Members are
 * numbered implicitly, so inserting one shifts the values of all later members.
 */
using System;

namespace Smartphone.Core.Business.Configuration
{
    public enum DefaultValueType
    {
        DeviceId,
        ModelName,
        Platform,
        IMEI,
        PluginVersion,
        ApplicationName,
        ApplicationDescription,
        LoggedOnStatus,
        CommsMessageCount,
        BaseUrl,
        CurrentLocale,
        NotificationToken,
        AppVersion,
        MACAddress,
        OSVersion,
        GooglePlay,
        ApplicationBuildType,
        GoogleApiKey,
        GoogleApiChannel,
        ApplicationId,
        HardwareId,
        ConfigurationVersion,
        CurrentScanner,
        BuildNumber,
        GpsSupport,
        MobileDataEnabled,
        SerialNumber
    }
}
