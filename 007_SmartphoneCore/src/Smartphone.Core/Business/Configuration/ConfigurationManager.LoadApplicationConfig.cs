/*
 * Reads the application's global JSON configuration into this manager's settings, filling defaults
 * for keys that are absent. It then replaces the registered logging and exception-handling
 * services based on whichever logging settings block is usable, and points the server API at the
 * new logger and queue mode. Finally it loads every process configuration of the application
 * through the configuration database and returns the one named as the initial process. Any
 * exception along the way is handed to ExceptionHandler and the method returns null. Settings
 * assigned before such a failure keep their new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Tasks;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.DAL;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.SAL;
using Environment = Smartphone.Core.SAL.Environment;

namespace Smartphone.Core.Business.Configuration
{
    public partial class ConfigurationManager : IConfigurationManager
    {
        /// <summary>
        /// Returns the process config whose ProcessConfigId equals the configured InitialProcess,
        /// compared case-insensitively under the current culture. It returns null when no process
        /// matches or when any step throws. As side effects it sets the manager's properties, swaps
        /// services in ServiceRegistry and reconfigures IServerApi.
        /// </summary>
        private DynamicProcessConfig LoadApplicationConfig(DataApplication app, IConfigurationDatabase cdb)
        {
            // Stays null unless a loaded process matches the initial process id in the loop at the
            // end.
            DynamicProcessConfig processConfig = null;
            try
            {
                // Every setting below is read from this one JObject. A parse failure here jumps
                // straight to the catch block, so no property is touched in that case.
                JObject jConfigElement = app.GlobalConfiguration.ParseJsonIgnoreLineInfo();
                // Each path ends in "[*]", so each element of the named JSON array is handed to
                // ParseCollection for conversion to the given type.
                GlobalMenus = ParseCollection<DynamicMenuOption>(jConfigElement, "$.GlobalMenus[*]");
                GlobalHandlers = ParseCollection<IDynamicFormActionHandler>(jConfigElement, "$.GlobalHandlers[*]");
                CommsQueueChecks = ParseCollection<CommsQueueCheck>(jConfigElement, "$.CommsQueueChecks[*]");
                Tasks = ParseCollection<IScheduledTask>(jConfigElement, "$.Tasks[*]");
                UserNotifications = ParseCollection<UserNotification>(jConfigElement, "$.UserNotifications[*]");
                // Value<JArray> yields null when the key is absent, and the null-conditional then
                // leaves the list null. The null lists are replaced with empty ones further down.
                CachedEntities =
                    ((JArray) jConfigElement.Value<JArray>(
                        "CachedEntities"))?.ToObject<List<string>>();
                // A missing "LogAreas" key reads as the default int 0 before the cast. The value
                // is passed to every logging handler created below and used to build its
                // configuration.
                LogAreas = (LogAreas) jConfigElement.Value<int>("LogAreas");
                RTLLocales =
                    ((JArray) jConfigElement.Value<JArray>(
                        "RTLLocales"))?.ToObject<List<string>>();
                RTLLanguages =
                    ((JArray) jConfigElement.Value<JArray>(
                        "RTLLanguages"))?.ToObject<List<string>>();
                // The boolean flags in this method follow one pattern: SelectToken returns null
                // when the key is missing, so the flag is true only when the key exists and holds
                // true. For example, an absent key gives false, and
                // "OverrideDefaultLanguageLayout": true gives true.
                var overrideWidth = jConfigElement.SelectToken("OverrideDefaultLanguageLayout");
                OverrideDefaultLanguageLayout = overrideWidth != null && overrideWidth.Value<bool>();
                // These three lists are normalised from null to empty, so later readers can
                // iterate them without null checks.
                if (CachedEntities == null)
                {
                    CachedEntities = new List<string>();
                }

                if (RTLLocales == null)
                {
                    RTLLocales = new List<string>();
                }

                if (RTLLanguages == null)
                {
                    RTLLanguages = new List<string>();
                }

                // BarcodeTypes is assigned only when the token exists and is an array. Otherwise
                // the property keeps whatever value it already had, rather than being cleared.
                if (jConfigElement.SelectToken("$.BarcodeTypes") is JArray barcodeTypes)
                {
                    BarcodeTypes = barcodeTypes.Select(t => t.Value<string>()).ToList();
                }

                var inbuiltScannerBeepOff = jConfigElement.SelectToken("InBuiltScannerBeepOff");
                InBuiltScannerBeepOff = inbuiltScannerBeepOff != null && inbuiltScannerBeepOff.Value<bool>();
                var doNotCenterDecode = jConfigElement.SelectToken("DoNotCenterDecode");
                DoNotCenterDecode = doNotCenterDecode != null && doNotCenterDecode.Value<bool>();
                var useVibrationForScan = jConfigElement.SelectToken("UseVibrationForScan");
                UseVibrationForScan = useVibrationForScan != null && useVibrationForScan.Value<bool>();
                var useDataWedge = jConfigElement.SelectToken("UseDataWedge");
                UseDataWedge = useDataWedge != null && useDataWedge.Value<bool>();
                var useCustomProfile = jConfigElement.SelectToken("UseCustomProfile");
                UseCustomProfile = useCustomProfile != null && useCustomProfile.Value<bool>();
                // Plain string settings read with Value<string> become null when their key is
                // absent.
                CustomProfileName = jConfigElement.Value<string>("CustomProfileName");
                var useCustomerProvidedProfileOnly = jConfigElement.SelectToken("UseCustomerProvidedProfileOnly");
                UseCustomerProvidedProfileOnly =
                    useCustomerProvidedProfileOnly != null && useCustomerProvidedProfileOnly.Value<bool>();
                var useScanQueue = jConfigElement.SelectToken("UseScanQueue");
                UseScanQueue = useScanQueue != null && useScanQueue.Value<bool>();

                // ParseObject converts the object found at the given JSONPath into the typed
                // settings class.
                BarcodeParsingOptions = ParseObject<BarcodeParsingOptions>(jConfigElement, "$.BarcodeParsingOptions");
                RegexCacheSettings = ParseObject<RegexCacheSettings>(jConfigElement, "$.RegexCacheSettings");
                var mapZoomLevel = jConfigElement.SelectToken("MapZoomLevel");
                // The nullable read keeps "not configured" (null) distinct from an explicit zoom
                // of 0.
                MapZoomLevel = mapZoomLevel?.Value<float?>();
                var autoZoom = jConfigElement.SelectToken("AutoZoom");
                AutoZoom = autoZoom != null && autoZoom.Value<bool>();
                var retryLogonForCommsIssue = jConfigElement.SelectToken("RetryLogonForCommsIssue");
                RetryLogonForCommsIssue = retryLogonForCommsIssue != null && retryLogonForCommsIssue.Value<bool>();
                var playBarcodeErrorSound = jConfigElement.SelectToken("PlayBarcodeErrorSound");
                PlayBarcodeErrorSound = playBarcodeErrorSound != null && playBarcodeErrorSound.Value<bool>();
                var vibrateBarcodeError = jConfigElement.SelectToken("VibrateBarcodeError");
                VibrateBarcodeError = vibrateBarcodeError != null && vibrateBarcodeError.Value<bool>();
                var vibrateOnPushNotification = jConfigElement.SelectToken("VibrateOnPushNotification");
                VibrateOnPushNotification = vibrateOnPushNotification != null &&
                                            vibrateOnPushNotification.Value<bool>();
                var displayInlineErrors = jConfigElement.SelectToken("DisplayInlineErrors");
                DisplayInlineErrors = displayInlineErrors != null && displayInlineErrors.Value<bool>();
                // PaymentPublicKey is copied verbatim from the configuration. It becomes null when
                // the key is absent.
                PaymentPublicKey = jConfigElement.Value<string>("PaymentPublicKey");
                var hideShareContextMenu = jConfigElement.SelectToken("HideShareContextMenu");
                HideShareContextMenu = hideShareContextMenu != null && hideShareContextMenu.Value<bool>();
                var sendGpsWithDeviceInfo = jConfigElement.SelectToken("SendGpsWithDeviceInfo");
                SendGpsWithDeviceInfo = sendGpsWithDeviceInfo != null && sendGpsWithDeviceInfo.Value<bool>();
                var useForegroundGpsService = jConfigElement.SelectToken("UseForegroundGpsService");
                UseForegroundGpsService = useForegroundGpsService != null && useForegroundGpsService.Value<bool>();
                var foregroundUpdateInterval = jConfigElement.SelectToken("ForegroundUpdateInterval");
                // The update intervals stay null when absent, so their consumers can tell that no
                // interval was configured.
                ForegroundUpdateInterval = foregroundUpdateInterval?.Value<int?>();
                var backgroundUpdateInterval = jConfigElement.SelectToken("BackgroundUpdateInterval");
                BackgroundUpdateInterval = backgroundUpdateInterval?.Value<int?>();
                var useAsyncHandlers = jConfigElement.SelectToken("UseAsyncHandlers");
                UseAsyncHandlers = useAsyncHandlers != null && useAsyncHandlers.Value<bool>();
                var cloneListConditions = jConfigElement.SelectToken("CloneListConditions");
                CloneListConditions = cloneListConditions != null && cloneListConditions.Value<bool>();
                // The flag is read from the "DisplayHintText" key. It is true only when that key
                // is present and true.
                var dontDisplayHintText = jConfigElement.SelectToken("DisplayHintText");
                DisplayHintText = dontDisplayHintText != null && dontDisplayHintText.Value<bool>();
                var suppressAutoComplete = jConfigElement.SelectToken("SuppressAutoComplete");
                SuppressAutoComplete = suppressAutoComplete != null && suppressAutoComplete.Value<bool>();
                var encryptFingerPrint = jConfigElement.SelectToken("EncryptFingerPrint");
                EncryptFingerPrint = encryptFingerPrint != null && encryptFingerPrint.Value<bool>();
                var displayBarcodeFailureAsNotification = jConfigElement.SelectToken("DisplayBarcodeFailureAsNotification");
                DisplayBarcodeFailureAsNotification = displayBarcodeFailureAsNotification != null &&
                                                      displayBarcodeFailureAsNotification.Value<bool>();
                var suppressPushToast = jConfigElement.SelectToken("SuppressPushToast");
                SuppressPushToast = suppressPushToast != null && suppressPushToast.Value<bool>();
                var parkFailedMessages = jConfigElement.SelectToken("ParkFailedMessages");
                ParkFailedMessages = parkFailedMessages != null && parkFailedMessages.Value<bool>();
                var autoUnparkOnLogonSuccess = jConfigElement.SelectToken("AutoUnparkOnLogonSuccess");
                AutoUnparkOnLogonSuccess = autoUnparkOnLogonSuccess != null && autoUnparkOnLogonSuccess.Value<bool>();
                var autoAdjustFontSize = jConfigElement.SelectToken("AutoAdjustFontSize");
                AutoAdjustFontSize = autoAdjustFontSize != null && autoAdjustFontSize.Value<bool>();
                // Handled like BarcodeTypes: the list is replaced only when an array is present,
                // otherwise the previous value stays.
                if (jConfigElement.SelectToken("$.HighPriorityNotifications") is JArray highPriorityNotifications)
                {
                    HighPriorityNotifications = highPriorityNotifications.Select(t => t.Value<string>()).ToList();
                }

                var barcodeFailureSound = jConfigElement.SelectToken("BarcodeFailureSound");
                // The sound id is read as a nullable long, so a missing key or a JSON null leaves
                // BarcodeFailureSound at its previous value. A number is cast directly to
                // SoundType.
                long? barcodeSoundId = barcodeFailureSound?.Value<long?>();
                if (barcodeSoundId != null)
                {
                    BarcodeFailureSound = (SoundType) barcodeSoundId;
                }

                var defaultNotificationLength = jConfigElement.SelectToken("DefaultNotificationLength");
                // These poll periods stay null when absent. LoggingPollPeriod also feeds the
                // LogAreaHelper.Reset decision near the end of the method.
                DefaultNotificationLength = defaultNotificationLength?.Value<int?>();
                var configurationPollPeriod = jConfigElement.SelectToken("ConfigurationPollPeriod");
                ConfigurationPollPeriod = configurationPollPeriod?.Value<int?>();
                var loggingPollPeriod = jConfigElement.SelectToken("LoggingPollPeriod");
                LoggingPollPeriod = loggingPollPeriod?.Value<int?>();
                var allowTorch = jConfigElement.SelectToken("AllowScanTorch");
                AllowScanTorch = allowTorch != null && allowTorch.Value<bool>();
                var noPoisonMessageSupport = jConfigElement.SelectToken("NoPoisonMessageSupport");
                NoPoisonMessageSupport = noPoisonMessageSupport != null && noPoisonMessageSupport.Value<bool>();
                var useFifoCommsQueue = jConfigElement.SelectToken("UseFifoCommsQueue");
                // The FIFO flag is kept in a field rather than a property. It is applied to the
                // server API by SetCommsQueueMode after the logging setup.
                _fifoCommsQueue = useFifoCommsQueue != null && useFifoCommsQueue.Value<bool>();
                AllowableCharacterRegex = jConfigElement.Value<string>("AllowableCharacterRegex");
                GoogleApiKey = jConfigElement.Value<string>("GoogleApiKey");
                GoogleApiChannel = jConfigElement.Value<string>("GoogleApiChannel");
                // Unlike the key and channel above, the URL falls back to its current value when
                // the key is absent, so an existing default survives a config without
                // "GoogleApiUrl".
                GoogleApiUrl = jConfigElement.Value<string>("GoogleApiUrl") ?? GoogleApiUrl;
                var useOptionsIcon = jConfigElement.SelectToken("UseOptionsIcon");
                UseOptionsIcon = useOptionsIcon != null && useOptionsIcon.Value<bool>();
                var notificationOffInBackground = jConfigElement.SelectToken("NotificationOffInBackground");
                NotificationOffInBackground = notificationOffInBackground != null &&
                                              notificationOffInBackground.Value<bool>();
                var showNotification = jConfigElement.SelectToken("ShowNotification");
                ShowNotification = showNotification != null && showNotification.Value<bool>();
                var showQueueSize = jConfigElement.SelectToken("ShowQueueSize");
                ShowQueueSize = showQueueSize != null && showQueueSize.Value<bool>();
                var allowRotate = jConfigElement.SelectToken("AllowRotate");
                AllowRotate = allowRotate != null && allowRotate.Value<bool>();
                var desiredOrientation = jConfigElement.SelectToken("DesiredOrientation");
                // Without a "DesiredOrientation" key, the orientation is set to Portrait.
                // Otherwise the stored int is cast directly to OrientationMode.
                if (desiredOrientation != null)
                {
                    DesiredOrientation = (OrientationMode)desiredOrientation.Value<int>();
                }
                else
                {
                    DesiredOrientation = OrientationMode.Portrait;
                }
                
                // Environments and theme colour overrides are built by ParseCollection from each
                // element of their arrays, in the same way as the menus and handlers above.
                Environments = ParseCollection<Environment>(jConfigElement, "$.Environments[*]");
                Theme = jConfigElement.Value<string>("Theme");
                ThemeOverrides =
                    ParseCollection<Tuple<ThemeColorType, string>>(jConfigElement, "$.ThemeColorOverrides[*]");
                var mFont = jConfigElement.SelectToken("MobileFont");
                // With no "MobileFont" key the font resets to OpenSans. It does not keep its
                // previous value.
                if (mFont != null)
                {
                    MobileFont = (MobileFont) mFont.Value<int>();
                }
                else
                {
                    MobileFont = MobileFont.OpenSans;
                }

                // ParseDictionary converts the object at each path into the given dictionary type.
                // The keys are strings, SystemStringType or NotificationType values, depending on
                // the setting.
                AppMessages =
                    ParseDictionary<Dictionary<string, List<DynamicControlMessage>>>(jConfigElement, "$.AppMessages");
                AppStrings =
                    ParseDictionary<Dictionary<string, List<DynamicControlLabel>>>(jConfigElement, "$.AppStrings");
                SystemMessages =
                    ParseDictionary<Dictionary<SystemStringType, List<DynamicControlMessage>>>(jConfigElement,
                        "$.SystemMessages");
                SystemStrings =
                    ParseDictionary<Dictionary<SystemStringType, List<DynamicControlLabel>>>(jConfigElement,
                        "$.SystemStrings");
                LightViewFields =
                    ParseDictionary<Dictionary<string, List<string>>>(jConfigElement, "$.LightViewFields");
                DefaultMessageIcons =
                    ParseDictionary<Dictionary<NotificationType, VectorTitle>>(jConfigElement,
                        "$.DefaultMessageIcons");
                DefaultMessageBoxSounds =
                    ParseDictionary<Dictionary<NotificationType, SoundType>>(jConfigElement,
                        "$.DefaultMessageBoxSounds");
                // Unlike the reads around it, this one has no null-conditional guard, so
                // InitialProcess is expected to be present. Its value selects the returned process
                // in the final loop.
                var initialProcess = jConfigElement.SelectToken("$.InitialProcess").Value<string>();
                // Each of these ParseObject results is stored on the manager unchanged.
                EvsanixSettings = ParseObject<EvsanixSettings>(jConfigElement, "$.EvsanixSettings");
                ZXingSettings = ParseObject<ZXingSettings>(jConfigElement, "$.ZXingSettings");
                ALKSettings = ParseObject<ALKSettings>(jConfigElement, "$.ALKSettings");
                PropertyOptions = ParseObject<PropertyOptions>(jConfigElement, "$.PropertyOptions");
                ControlCachingOptions = ParseObject<ControlCachingOptions>(jConfigElement, "$.ControlCachingOptions");
                ObjectCreationOptions = ParseObject<ObjectCreationOptions>(jConfigElement, "$.ObjectCreationOptions");
                var configVersion = jConfigElement.SelectToken("ConfigurationVersion");
                // A configuration without "ConfigurationVersion" is treated as version "0.1.1".
                ConfigurationVersion = configVersion != null ? configVersion.Value<string>() : "0.1.1";
                BuildNumber = jConfigElement.SelectToken("$.BuildNumber")?.Value<string>();

                // The Seq, HTTP-sink and rolling-file settings are held only in locals. They are
                // used to choose which logging handler gets registered below.
                var seqSettings = ParseObject<SeqSettings>(jConfigElement, "$.SeqSettings");
                var httpSinkSettings = ParseObject<HttpSinkSettings>(jConfigElement, "$.HttpSinkSettings");
                AmazonSettings = ParseObject<AmazonSettings>(jConfigElement, "$.AmazonSettings");
                var cpuMemoryLoggingPeriod = jConfigElement.SelectToken("CpuMemoryLoggingPeriod");
                CpuMemoryLoggingPeriod = cpuMemoryLoggingPeriod?.Value<int?>();

                LocationPermissionMessage = jConfigElement.Value<string>("LocationPermissionMessage");
                var bluetoothDeviceModel = jConfigElement.SelectToken("$.BluetoothDeviceModel");
                // A missing or null "BluetoothDeviceModel" becomes 0 before the cast to
                // BluetoothModel.
                BluetoothDeviceModel = (BluetoothModel) (bluetoothDeviceModel?.Value<int?>() ?? 0);

                BluetoothDeviceName = jConfigElement.SelectToken("$.BluetoothDeviceName")?.Value<string>();

                var rollingFileSettings = ParseObject<RollingFileSettings>(jConfigElement, "$.RollingFileSettings");
                // Handlers registered by an earlier load are removed first. If none of the three
                // branches below applies, no logging or exception handler is registered by this
                // method.
                ServiceRegistry.RemoveService<IExceptionHandler>();
                ServiceRegistry.RemoveService<ILoggingHandler>();

                // Exactly one logging setup is chosen, in priority order: Seq, then the HTTP sink,
                // then the rolling file. Seq and HTTP sink settings must both exist and pass
                // AreValid(). Rolling-file settings only need to exist.
                if (seqSettings != null && seqSettings.AreValid())
                {
                    ServiceRegistry.RegisterService<ILoggingHandler>(new SeqLoggingHandler(seqSettings, LogAreas));
                    SetupTracing(seqSettings.InitializeTraceLogging, seqSettings.TraceLevel,
                        seqSettings.SourceOperation);
                    // Exceptions are passed to an aggregate of a Seq handler and an AppCenter
                    // handler.
                    ServiceRegistry.RegisterService<IExceptionHandler>(new AggregateExceptionHandler(
                        new List<IExceptionHandler>
                        {
                            new SeqExceptionHandler(),
                            new AppCenterExceptionHandler()
                        }));
                }
                else if (httpSinkSettings != null && httpSinkSettings.AreValid())
                {
                    ServiceRegistry.RegisterService<ILoggingHandler>(
                        new HttpSinkLoggingHandler(httpSinkSettings, LogAreas));
                    SetupTracing(httpSinkSettings.InitializeTraceLogging, httpSinkSettings.TraceLevel,
                        httpSinkSettings.SourceOperation);
                    // In this branch the Seq exception handler is replaced by a
                    // LoggingExceptionHandler, while the AppCenter handler is kept.
                    ServiceRegistry.RegisterService<IExceptionHandler>(new AggregateExceptionHandler(
                        new List<IExceptionHandler>
                        {
                            new LoggingExceptionHandler(),
                            new AppCenterExceptionHandler()
                        }));
                }
                else if (rollingFileSettings != null)
                {
                     var logger = new RollingFileLoggingHandler();
                     // The rolling-file handler is initialised explicitly before registration.
                     // Only a LoggingExceptionHandler is registered with it, with no AppCenter
                     // handler.
                     logger.Initialise(rollingFileSettings, false,true, LogAreas);
                     ServiceRegistry.RegisterService<ILoggingHandler>(logger);
                     ServiceRegistry.RegisterService<IExceptionHandler>(new LoggingExceptionHandler());
                     SetupTracing(rollingFileSettings.InitializeTraceLogging, rollingFileSettings.TraceLevel,
                         rollingFileSettings.SourceOperation);
                }
                
                LoggingHelper.CacheLogging = false;//normally we avoid caching of log events. 
                // The server API is reset only after the new logging handler is registered. It
                // also receives the FIFO queue mode read earlier.
                var api = ServiceRegistry.RequestService<IServerApi>();
                api.ResetLogger();
                api.SetCommsQueueMode(_fifoCommsQueue);

                var debugSettings = ParseObject<DebugSettings>(jConfigElement, "$.DebugSettings");
                // When no DebugSettings are configured, a default is built with every Hide flag
                // false and an empty DebugPagePassword.
                if (debugSettings == null)
                {
                    debugSettings = new DebugSettings();
                    debugSettings.HideAppReset = false;
                    debugSettings.DebugPagePassword = string.Empty;
                    debugSettings.HideDebugTools = false;
                    debugSettings.HidePing = false;
                }

                DebugSettings = debugSettings;

                var logHandler = ServiceRegistry.RequestService<ILoggingHandler>();
                // Reset receives true only when a logging handler is registered, that handler logs
                // framework events, and no LoggingPollPeriod is configured. For example, Seq
                // logging with LogFrameworkEvents true and LoggingPollPeriod 60 passes false.
                LogAreaHelper.Reset(logHandler != null && logHandler.LogFrameworkEvents && LoggingPollPeriod == null);

                // Every process of the application is loaded through LoadConfig, not only the
                // initial one. If several ids match InitialProcess, the last one loaded is
                // returned. An id of "Main" matches "main", because the comparison ignores case.
                foreach (var fileDto in cdb.LoadApplicationProcesses(app))
                {
                    var p = LoadConfig(fileDto);
                    if (string.Equals(p.ProcessConfigId, initialProcess, StringComparison.CurrentCultureIgnoreCase))
                    {
                        processConfig = p;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is passed to the registered handler and null is returned.
                // Properties, services and server API state already changed before the failure
                // remain as they are.
                ExceptionHandler.ProcessException(e);
                return null;
            }

            // Null here means every step succeeded but no loaded process had an id matching
            // InitialProcess.
            return processConfig;
        }
    }
}
