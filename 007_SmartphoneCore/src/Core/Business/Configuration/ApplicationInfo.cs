/*
 * Holds the application-wide configuration as a set of settable properties. The settings cover the
 * starting process, scheduled tasks, global handlers and menus, logging sinks, barcode scanning
 * behaviour, localised strings and messages, notifications, GPS, caching and object creation.
 * Several small settings classes sit beside it. EvsanixSettings and ZXingSettings are the only
 * ones with logic: each decides whether it is enabled by evaluating an optional ICondition against
 * EvaluationContext.Default(). The other classes only carry values.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Serilog;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.SAL;
using Smartphone.Core.Business.Configuration.Handlers.JsonHandlers;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// Has no constructor and no logic, so every member starts at its language default: reference
    /// and collection properties are null, bools are false, DesiredOrientation is 0 and each
    /// nullable number is null until something assigns it.
    /// </summary>
    public class ApplicationInfo
    {
        public string InitialProcess { get; set; }
        public List<IScheduledTask> Tasks { get; set; }
        public List<IDynamicFormActionHandler> GlobalHandlers { get; set; }
        public List<DynamicMenuOption> GlobalMenus { get; set; }
        public List<string> CachedEntities { get; set; }
        public bool NoPoisonMessageSupport { get; set; }
        public bool UseFifoCommsQueue { get; set; }
        public List<SAL.Environment> Environments { get; set; }
        public string Theme { get; set; }
        public SeqSettings SeqSettings { get; set; }
        public HttpSinkSettings HttpSinkSettings { get; set; }
        public RollingFileSettings RollingFileSettings { get; set; }
        public DebugSettings DebugSettings { get; set; }
        public List<string> BarcodeTypes { get; set; }
        public RegexCacheSettings RegexCacheSettings { get; set; }
        public AmazonSettings AmazonSettings { get; set; }
        public bool InBuiltScannerBeepOff { get; set; }
        public bool DoNotCenterDecode { get; set; }
        public bool UseVibrationForScan { get; set; }
        public bool UseDataWedge { get; set; }
        public bool UseCustomProfile { get; set; }
        public string CustomProfileName { get; set; }
        public bool UseCustomerProvidedProfileOnly { get; set; }
        public bool UseScanQueue { get; set; }
        public bool PlayBarcodeErrorSound { get; set; }
        public bool VibrateBarcodeError { get; set; }
        public bool VibrateOnPushNotification { get; set; }
        public bool DisplayBarcodeFailureAsNotification { get; set; }
        /// <summary>
        /// Being nullable, an unset sound can be told apart from every actual SoundType value.
        /// </summary>
        public SoundType? BarcodeFailureSound { get; set; }
        /// <summary>
        /// Holds at most one default sound per NotificationType, because a dictionary allows only
        /// one entry per key.
        /// </summary>
        public Dictionary<NotificationType, SoundType> DefaultMessageBoxSounds { get; set; }
        /// <summary>
        /// Nullable so that "not configured" stays distinct from an explicit length of 0.
        /// </summary>
        public int? DefaultNotificationLength { get; set; }
        public string RawImage { get; set; }
        public EvsanixSettings EvsanixSettings { get; set; }
        public ZXingSettings ZXingSettings { get; set; }
        public ALKSettings ALKSettings { get; set; }
        public bool AllowScanTorch { get; set; }
        /// <summary>
        /// A list of tuples rather than a dictionary, so it keeps the order it was given and can
        /// hold the same ThemeColorType more than once.
        /// </summary>
        public List<Tuple<ThemeColorType, string>> ThemeColorOverrides { get; set; }

        /// <summary>
        /// System messages and strings are keyed by the SystemStringType enum, while AppMessages
        /// and AppStrings below use free string keys; each key maps to a list rather than a single
        /// entry.
        /// </summary>
        public Dictionary<SystemStringType, List<DynamicControlMessage>> SystemMessages { get; set; }
        public Dictionary<SystemStringType, List<DynamicControlLabel>> SystemStrings { get; set; }
        public Dictionary<string, List<DynamicControlMessage>> AppMessages { get; set; }
        public Dictionary<string, List<DynamicControlLabel>> AppStrings { get; set; }
        /// <summary>
        /// Maps a string key to a list of field names.
        /// </summary>
        public Dictionary<string, List<string>> LightViewFields { get; set; }

        public string ConfigurationVersion { get; set; }
        public bool NotificationOffInBackground { get; set; }
        public bool ShowNotification { get; set; }
        public bool ShowQueueSize { get; set; }
        public bool UseOptionsIcon { get; set; }
        public List<UserNotification> UserNotifications { get; set; }
        public BarcodeParsingOptions BarcodeParsingOptions { get; set; }
        public bool AllowRotate { get; set; }
        public int DesiredOrientation { get; set; }
        public Dictionary<NotificationType, VectorTitle> DefaultMessageIcons { get; set; }
        public MobileFont MobileFont { get; set; }
        public string AllowableCharacterRegex { get; set; }
        public List<CommsQueueCheck> CommsQueueChecks { get; set; }
        public LogAreas LogAreas { get; set; }
        public bool DisplayHintText { get; set; }
        public bool SuppressAutoComplete { get; set; }
        public bool EncryptFingerPrint { get; set; }
        public bool DisplayInlineErrors { get; set; }
        public string PaymentPublicKey { get; set; }
        public bool HideShareContextMenu { get; set; }
        public bool UseForegroundGpsService { get; set; }
        /// <summary>
        /// Both update intervals are nullable, so null means "not set" and is distinct from 0.
        /// </summary>
        public int? ForegroundUpdateInterval { get; set; }
        public int? BackgroundUpdateInterval { get; set; }
        public bool CloneListConditions { get; set; }
        public bool UseAsyncHandlers { get; set; }
        /// <summary>
        /// Nullable poll periods keep an unset value apart from an explicit 0.
        /// </summary>
        public int? ConfigurationPollPeriod { get; set; }
        public int? LoggingPollPeriod { get; set; }
        public string GoogleApiKey { get; set; }
        public string GoogleApiChannel { get; set; }
        public bool SuppressPushToast { get; set; }
        public bool ParkFailedMessages { get; set; }
        public bool AutoUnparkOnLogonSuccess { get; set; }
        public List<string> RTLLocales { get; set; }
        public List<string> RTLLanguages { get; set; }
        public bool OverrideDefaultLanguageLayout { get; set; }
        public bool AutoAdjustFontSize { get; set; }
        public bool SendGpsWithDeviceInfo { get; set; }
        public List<string> HighPriorityNotifications { get; set; }
        public float? MapZoomLevel { get; set; }
        public bool AutoZoom { get; set; }
        public bool RetryLogonForCommsIssue { get; set; }
        public int? CpuMemoryLoggingPeriod { get; set; }
        public string BuildNumber { get; set; }
        public PropertyOptions PropertyOptions { get; set; }
        public ControlCachingOptions ControlCachingOptions { get; set; }
        public ObjectCreationOptions ObjectCreationOptions { get; set; }
        public string LocationPermissionMessage { get; set; }
        public BluetoothModel BluetoothDeviceModel { get; set; }
        public string BluetoothDeviceName { get; set; }
    }

    /// <summary>
    /// Holds only data: a condition, a JSON manipulator and a delete flag. The class itself does
    /// not apply them or say how they combine.
    /// </summary>
    public class CommsQueueCheck
    {
        public ICondition Condition { get; set; }
        public JsonManipulator Manipulator { get; set; }
        public bool Delete { get; set; }
    }

    public class EvsanixSettings
    {
        /// <summary>
        /// ApiKey is the key shared by all platforms; the platform-specific keys below are accepted
        /// alongside it only for their own platform.
        /// </summary>
        public string ApiKey { get; set; }
        public string iOsApiKey { get; set; }
        public string AndroidApiKey { get; set; }
        public bool LaserMode { get; set; }
        public bool VibrateOn { get; set; }

        public ICondition Condition { get; set; }

        /// <summary>
        /// When a Condition is set, both the condition and a key check must pass. The condition
        /// runs first, and &amp;&amp; skips HasKey when it is false. With no Condition the result
        /// depends on the key alone, so keys by themselves are enough to enable it.
        /// </summary>
        public bool IsEnabled(string requiredPlatform)
        {
            if (Condition != null) {
                return EvaluationContext.Default().Evaluate(Condition) && (HasKey(requiredPlatform));
            }
            return HasKey(requiredPlatform);
        }

        /// <summary>
        /// Compares the platform string exactly and case-sensitively, and it must not be null
        /// because Equals is called on it. For example, "iPhone" with an empty ApiKey and a
        /// non-empty iOsApiKey gives true, while "Droid" with only iOsApiKey set gives false. Any
        /// other platform name accepts only ApiKey.
        /// </summary>
        private bool HasKey(string requiredPlatform)
        {
            if (requiredPlatform.Equals("Droid"))
                return !string.IsNullOrEmpty(ApiKey) || !string.IsNullOrEmpty(AndroidApiKey);
            else if (requiredPlatform.Equals("iPhone"))
                return !string.IsNullOrEmpty(ApiKey) || !string.IsNullOrEmpty(iOsApiKey);
            else
                return !string.IsNullOrEmpty(ApiKey);
        }
    }

    public class ZXingSettings
    {
        public ICondition Condition { get; set; }

        /// <summary>
        /// Enabling is opt-in. Without a Condition this returns false, unlike EvsanixSettings,
        /// where a missing condition does not block enabling.
        /// </summary>
        public bool IsEnabled()
        {
            if (Condition !=  null)
            {
                return EvaluationContext.Default().Evaluate(Condition);
            }

            return false;
        }
    }

    public class ALKSettings
    {
        public string RegionKey { get; set; }
        public string TruckUpgradeKey { get; set; }
        public string AdvancedOptimizationUpgradeKey { get; set; }
    }

    public class PropertyOptions
    {
        public string NoNotifyPrefix { get; set; }
    }

    public class ControlCachingOptions
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// Both limits are nullable, so a limit can be left unset and is then distinct from 0.
        /// </summary>
        public int? MaxControls { get; set; }
        public int? MaxPages { get; set; }
    }

    public class ObjectCreationOptions
    {
        /// <summary>
        /// Each option is a three-state nullable bool, so "not specified" stays separate from an
        /// explicit true or false.
        /// </summary>
        public bool? AvoidCloning { get; set; }
        public bool? AvoidFromObject { get; set; }
        public bool? IgnoreNulls { get; set; }
    }
}
