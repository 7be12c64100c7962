/*
 * Central contract for the app's configuration. It keeps a registry of property metadata. It
 * loads, starts, runs, updates and clears applications and their process configs. It also exposes
 * settings for scanning, notifications, GPS, logging, text direction, maps and environments. Most
 * settings are get-only here; the ones with setters, such as the scanner and Bluetooth options,
 * can also be changed through this interface at run time. LastModified is read as a property but
 * written only through SetLastModified.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Tasks;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.ConfigurationProvider;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.SAL;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Environment = Smartphone.Core.SAL.Environment;

namespace Smartphone.Core.Business.Configuration
{
    public interface IConfigurationManager
    {
        /// <summary>
        /// Lets callers test a name against the metadata registry before they call GetProperty.
        /// </summary>
        bool HasProperty(string name);
        PropertyMetadata GetProperty(string name);
        /// <summary>
        /// Adds to the same registry that HasProperty, GetProperty and GetPropertyList read.
        /// </summary>
        void AddProperty(PropertyMetadata pm);
        List<PropertyMetadata> GetPropertyList();
        DynamicProcessConfig GetProcessConfig(string processId);
        DynamicProcessConfig StartApplication(bool resetToFluidAgentLogin = false);
        void ClearCurrentApplication();
        /// <summary>
        /// Runs the application with this id for the given process and reports success
        /// asynchronously.
        /// </summary>
        Task<bool> RunApplication(int appId, IProcess process);
        void UpdateApp(int appId);
        void UpdateAppVersion(int appId);
        void ClearAllConfiguration();
        void ClearTempStore();
        void CacheForm(int appId, ConfigFile configProcess);

        IEnumerable<DataProcessInfo> GetProcessInfo();

        DebugSettings DebugSettings { get; }

        EvsanixSettings EvsanixSettings { get; }

        ZXingSettings ZXingSettings { get; }

        ALKSettings ALKSettings { get; }

        AmazonSettings AmazonSettings { get; }

        DateTimeOffset? LastModified { get; }


        bool AllowScanTorch { get; }

        string ConfigurationVersion { get; }

        string BuildNumber { get; }

        /// <summary>
        /// This is the only way this interface offers to change LastModified, and the value passed
        /// may be null.
        /// </summary>
        void SetLastModified(DateTimeOffset? lastModified);

        string AllowableCharacterRegex { get; }

        bool DisplayInlineErrors { get; }

        string PaymentPublicKey { get; }

        DataApplication CurrentApplication { get; }

        bool NoPoisonMessageSupport { get; }

        bool HideShareContextMenu { get; }

        bool SendGpsWithDeviceInfo { get; }

        /// <summary>
        /// System messages and labels are keyed by the SystemStringType enum; GetAppMessages and
        /// GetAppLabels are keyed by a free-form string instead.
        /// </summary>
        List<DynamicControlMessage> GetMessages(SystemStringType type);
        List<DynamicControlLabel> GetLabels(SystemStringType type);

        List<DynamicControlMessage> GetAppMessages(string appStringType);
        /// <summary>
        /// Returns the light view field names for one entity; LightViewFields exposes the whole map
        /// from entity name to field list.
        /// </summary>
        List<string> GetLightViewFields(string entityName);
        Dictionary<string, List<string>> LightViewFields { get; }

        List<DynamicControlLabel> GetAppLabels(string appStringType);

        void SetBrireRoTheme();

        Task FindAndStartApplication(string name);

        void CreateAnnotatedImageConfig(string propertyName, string imageKey, string processName);

        List<string> HighPriorityNotifications { get; }
        List<IScheduledTask> Tasks { get; }

        List<IDynamicFormActionHandler> GlobalHandlers { get; }
        List<CommsQueueCheck> CommsQueueChecks { get; }

        List<DynamicMenuOption> GlobalMenus { get; }
        List<UserNotification> UserNotifications { get; }

        List<string> CachedEntities { get; }

        List<string> BarcodeTypes { get; }
        /// <summary>
        /// The scanner options from here to UseScanQueue have setters, so they can be changed at
        /// run time.
        /// </summary>
        bool InBuiltScannerBeepOff { get; set; }

        bool DoNotCenterDecode { get; set; }

        bool UseVibrationForScan { get; }

        bool UseDataWedge { get; set; }

        bool UseCustomProfile { get; set; }

        string CustomProfileName { get; set; }

        bool UseCustomerProvidedProfileOnly { get; set; }

        bool UseScanQueue { get; set; }
        /// <summary>
        /// A null value means no failure sound is set; PlayBarcodeErrorSound and
        /// DisplayBarcodeFailureAsNotification are separate switches.
        /// </summary>
        SoundType? BarcodeFailureSound { get; }
        bool PlayBarcodeErrorSound { get; }
        bool DisplayBarcodeFailureAsNotification { get; }

        bool SuppressPushToast { get; }

        bool ParkFailedMessages { get; }

        bool AutoUnparkOnLogonSuccess { get; }

        bool EncryptFingerPrint { get; }

        bool UseForegroundGpsService { get; }

        /// <summary>
        /// This value and the two intervals below it may be null, so consumers must handle a
        /// missing value.
        /// </summary>
        int? DefaultNotificationLength { get; }

        int? ForegroundUpdateInterval { get; }

        int? BackgroundUpdateInterval { get; }

        bool AllowRotate { get; }

        bool UseAsyncHandlers { get; }

        bool CloneListConditions { get; }

        /// <summary>
        /// The default icons and sounds are kept per notification type; reading a type that has no
        /// entry through the indexer throws KeyNotFoundException.
        /// </summary>
        Dictionary<NotificationType, VectorTitle> DefaultMessageIcons { get; }

        Dictionary<NotificationType, SoundType> DefaultMessageBoxSounds { get; }

        /// <summary>
        /// OrientationMode has aliases, so a value of Default here is the same as AgnosticOld.
        /// </summary>
        OrientationMode DesiredOrientation { get; }

        bool NotificationOffInBackground { get; }

        bool ShowNotification { get; }
        bool ShowQueueSize { get; }

        bool UseOptionsIcon { get; }

        BarcodeParsingOptions BarcodeParsingOptions { get; set; }


        IConfigurationUpdateProvider ConfigurationUpdateProvider { get; }
        /// <summary>
        /// This is a flags value, so test an area with a bitwise AND rather than with equality; for
        /// example, (Messaging | Navigation), which is 0x3, AND Navigation gives 0x2, which is
        /// non-zero.
        /// </summary>
        LogAreas LogAreas { get; }
        /// <summary>
        /// Both polling periods may be null.
        /// </summary>
        int? ConfigurationPollPeriod { get; }
        int? LoggingPollPeriod { get; }

        /// <summary>
        /// Environment here is the SAL Environment type, brought in through the using alias, not
        /// System.Environment.
        /// </summary>
        List<Environment> Environments { get; }

        string GoogleApiKey { get; }

        string GoogleApiChannel { get; }

        /// <summary>The base of Google's web services (the Directions API), https://maps.googleapis.com/ unless the configuration names another.</summary>
        string GoogleApiUrl { get; }

        void AutoProvision(string user, string company);
        /// <summary>
        /// Looks up an entry of Environments by its base URI.
        /// </summary>
        Environment FindEnvironment(Uri baseUri);
        /// <summary>
        /// The right-to-left locale and language lists are both settable;
        /// OverrideDefaultLanguageLayout is a separate settable switch.
        /// </summary>
        List<string> RTLLocales { get; set; }
        List<string> RTLLanguages { get; set; }

        bool OverrideDefaultLanguageLayout { get; set; }

        RegexCacheSettings RegexCacheSettings { get; }

        /// <summary>
        /// A null zoom level leaves the zoom unspecified; AutoZoom is a separate switch.
        /// </summary>
        float? MapZoomLevel { get; set; }

        bool AutoZoom { get; set; }

        bool RetryLogonForCommsIssue { get; set; }
        /// <summary>
        /// May be null, like the other optional periods here.
        /// </summary>
        int? CpuMemoryLoggingPeriod { get; }
        PropertyOptions PropertyOptions { get; }
        ControlCachingOptions ControlCachingOptions { get; }
        ObjectCreationOptions ObjectCreationOptions { get; }

        string LocationPermissionMessage { get; set; }

        /// <summary>
        /// The Bluetooth device model and name are both settable at run time.
        /// </summary>
        BluetoothModel BluetoothDeviceModel { get; set; }

        string BluetoothDeviceName { get; set; }

        bool VibrateBarcodeError { get; }

        bool VibrateOnPushNotification { get; }
    }
}
