/*
 * Holds the loaded application's process configurations, property metadata and device and UI
 * settings, and drives which screen the app starts on. StartApplication opens the provisioning
 * screen when there are no stored apps or a reset is requested, and the app selector when there
 * are several. With exactly one app it loads it through PrepareApplication, and if that fails it
 * falls back to provisioning with failure flags set in the property bag. PrepareApplication clears
 * the old process list and property metadata, then loads the new configuration, moves the app
 * database into place, and applies the theme, server URL, licensing and tasks. It then sets
 * CurrentApplication and checks the stored provisioning properties against it. Services are looked
 * up through ServiceRegistry, and property metadata is read and written under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PoisonIvy.Client;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.ConfigurationProvider;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.SAL;
using Smartphone.Core.Settings;
using Environment = Smartphone.Core.SAL.Environment;

namespace Smartphone.Core.Business.Configuration
{
    public partial class ConfigurationManager : IConfigurationManager
    {
        /// <summary>
        /// Creates the collections up front so callers can iterate them before any configuration is
        /// loaded. CachedEntities, HighPriorityNotifications, AppMessages, AppStrings and the other
        /// list or dictionary properties not set here stay null until assigned.
        /// </summary>
        public ConfigurationManager()
        {
            Tasks = new List<Tasks.IScheduledTask>();
            GlobalHandlers = new List<IDynamicFormActionHandler>();
            CommsQueueChecks = new List<CommsQueueCheck>();
            GlobalMenus = new List<DynamicMenuOption>();
            Environments = new List<Environment>();
            SystemMessages = new Dictionary<SystemStringType, List<DynamicControlMessage>>();
            SystemStrings = new Dictionary<SystemStringType, List<DynamicControlLabel>>();
            UserNotifications = new List<UserNotification>();
            AllowRotate = true;
            DisplayInlineErrors = true;
        }

        /// <summary>
        /// Starts as the FluidAgent provider. StartApplication swaps it for the filesystem provider
        /// once local-storage apps or a filesystem configuration are found, and the private setter
        /// keeps any other class from changing it.
        /// </summary>
        public IConfigurationUpdateProvider ConfigurationUpdateProvider { get; private set; } = new FluidAgentConfigurationUpdateProvider();

        private string _initialProcessId = string.Empty;

        private bool _fifoCommsQueue;

        public const string DebugProcessId = @"Default_Debug_Process";
        public const string ProfilerProcessId = @"Default_Debug_Profiler_View_Process";
        public const string SystemMessageProcessId = @"Default_System_Message_Process";

        /// <summary>
        /// Process configurations searched by GetProcessConfig in list order. PrepareApplication
        /// empties the list under syncObject before loading a new app.
        /// </summary>
        protected readonly List<DynamicProcessConfig> _configuration = new List<DynamicProcessConfig>();
        /// <summary>
        /// Property metadata keyed by property name. Reach it only through the methods below, which
        /// take the _propertySync lock.
        /// </summary>
        private Dictionary<string, PropertyMetadata> Properties { get; } = new Dictionary<string, PropertyMetadata>();

        /// <summary>
        /// Builds a new list on every call, so callers can change the result without touching
        /// shared state. SetBrireRoTheme always applies it, and PrepareApplication uses it when the
        /// app supplies no ThemeOverrides.
        /// </summary>
        private List<Tuple<ThemeColorType, string>> GetNorroViaThemeOverrides()
        {
            return new List<Tuple<ThemeColorType, string>>
            {
                new Tuple<ThemeColorType, string>(ThemeColorType.TextColor, "#4A4E50"),
                new Tuple<ThemeColorType, string>(ThemeColorType.Highlight, "#417F90"),
                new Tuple<ThemeColorType, string>(ThemeColorType.ErrorIndicator, "#AC3823"),
                new Tuple<ThemeColorType, string>(ThemeColorType.DisabledButton, "#989FA3"),
                new Tuple<ThemeColorType, string>(ThemeColorType.MessageBoxSeparator, "#F6F7F7"),
                new Tuple<ThemeColorType, string>(ThemeColorType.Button, "#417F90"),
                new Tuple<ThemeColorType, string>(ThemeColorType.NotificationToastHighlight, "#417F90"),
                new Tuple<ThemeColorType, string>(ThemeColorType.NotificationToastBackground, "#DAE7EA"),
                new Tuple<ThemeColorType, string>(ThemeColorType.NotificationToastText, "#4A4E50"),
                new Tuple<ThemeColorType, string>(ThemeColorType.Pressed, "#123E4A"),
                new Tuple<ThemeColorType, string>(ThemeColorType.FormHeader, "#F3F7F9"),
                new Tuple<ThemeColorType, string>(ThemeColorType.FormHeaderBackground, "#185363"),
                new Tuple<ThemeColorType, string>(ThemeColorType.HeaderMenuButton, "#F3F7F9"),
                new Tuple<ThemeColorType, string>(ThemeColorType.HeaderMenuIcon, "#F3F7F9"),
                new Tuple<ThemeColorType, string>(ThemeColorType.MenuButtonText, "#277AB5"),
                new Tuple<ThemeColorType, string>(ThemeColorType.MenuDrawer, "#EDEFF1"),
                new Tuple<ThemeColorType, string>(ThemeColorType.SelectedMenuBackground, "#DAE7EA"),
                new Tuple<ThemeColorType, string>(ThemeColorType.SelectedMenuText, "#4A4E50"),
                new Tuple<ThemeColorType, string>(ThemeColorType.TextUnderline, "#417F90"),
                new Tuple<ThemeColorType, string>(ThemeColorType.TextFieldIcon, "#6F7679"),
                new Tuple<ThemeColorType, string>(ThemeColorType.MessageBoxText, "#6E787D"),
                new Tuple<ThemeColorType, string>(ThemeColorType.MessageBoxHeader, "#4A4E50"),
                new Tuple<ThemeColorType, string>(ThemeColorType.SwitchSelectedText, "#FFFFFF"),
                new Tuple<ThemeColorType, string>(ThemeColorType.SwitchSelectedBackground, "#417F90"),
                new Tuple<ThemeColorType, string>(ThemeColorType.ListSeparator, "#D8DDDF"),
                new Tuple<ThemeColorType, string>(ThemeColorType.ListItemDrugDrop, "#DAE7EA")
            };
        }

        /// <summary>
        /// Set only by UpdateAppVersion, which writes "0.1.1" when the app's global configuration
        /// has no ConfigurationVersion key.
        /// </summary>
        public string ConfigurationVersion { get; private set; }
        public string Theme { get; set; }
        /// <summary>
        /// When this is null or empty, PrepareApplication applies the GetNorroViaThemeOverrides
        /// colours instead.
        /// </summary>
        public List<Tuple<ThemeColorType, string>> ThemeOverrides { get; set; }
        public MobileFont MobileFont { get; set; }
        public Dictionary<SystemStringType, List<DynamicControlMessage>> SystemMessages { get; set; }
        public Dictionary<SystemStringType, List<DynamicControlLabel>> SystemStrings { get; set; }

        public Dictionary<string, List<DynamicControlMessage>> AppMessages { get; set; }
        public Dictionary<string, List<DynamicControlLabel>> AppStrings { get; set; }
        public Dictionary<string, List<string>> LightViewFields { get; set; }

        /// <summary>
        /// Most flags and settings from here on have private setters, so only this class assigns
        /// them; other components only read them.
        /// </summary>
        public bool NoPoisonMessageSupport { get; private set; }
        public bool DoNotCenterDecode { get; set; }
        public bool UseVibrationForScan { get; private set; }
        public bool UseDataWedge { get; set; }
        public bool UseCustomProfile { get; set; } = false;
        public string CustomProfileName { get; set; }
        public bool UseCustomerProvidedProfileOnly { get; set; }
        public bool UseScanQueue { get; set; }
        public bool PlayBarcodeErrorSound { get; private set; }
        public bool VibrateBarcodeError { get; private set; }
        public bool VibrateOnPushNotification { get; private set; }
        public bool DisplayInlineErrors { get; private set; }
        public string PaymentPublicKey { get; private set; }
        public bool HideShareContextMenu { get; private set; }
        public bool SendGpsWithDeviceInfo { get; private set; }
        public List<string> HighPriorityNotifications { get; private set; }
        public bool UseForegroundGpsService { get; private set; }
        public int? ForegroundUpdateInterval { get; private set; }
        public int? BackgroundUpdateInterval { get; private set; }
        public bool UseAsyncHandlers { get; private set; }
        public bool CloneListConditions { get; private set; }
        public SoundType? BarcodeFailureSound { get; private set; }
        public Dictionary<NotificationType, SoundType> DefaultMessageBoxSounds { get; private set; }
        public int? DefaultNotificationLength { get; private set; }
        public int? ConfigurationPollPeriod { get; private set; }
        public int? LoggingPollPeriod { get; private set; }
        public bool DisplayBarcodeFailureAsNotification { get; private set; }
        public string AllowableCharacterRegex { get; private set; }
        public string GoogleApiKey { get; private set; }
        public string GoogleApiChannel { get; private set; }
        public string GoogleApiUrl { get; private set; } = "https://maps.googleapis.com/";
        public bool SuppressPushToast { get; private set; }
        public bool ParkFailedMessages { get; private set; }
        public bool AutoUnparkOnLogonSuccess { get; private set; }
        public bool AutoAdjustFontSize { get; private set; }
        public PropertyOptions PropertyOptions { get; private set; }
        public ControlCachingOptions ControlCachingOptions { get; private set; }
        public ObjectCreationOptions ObjectCreationOptions { get; private set; }
        public EvsanixSettings EvsanixSettings { get; private set; }
        public ZXingSettings ZXingSettings { get; private set; }
        public ALKSettings ALKSettings { get; private set; }
        public bool AllowScanTorch { get; private set; }
        public string BuildNumber { get; private set; }
        public bool NotificationOffInBackground { get; private set; }
        public bool ShowNotification { get; private set; }
        public bool UseOptionsIcon { get; private set; }
        public bool ShowQueueSize { get; private set; }
        public bool DisplayHintText { get; private set; }
        public bool SuppressAutoComplete { get; private set; }
        public bool EncryptFingerPrint { get; private set; }
      
        /// <summary>
        /// Applies the fixed look used before any app is loaded: the Light theme, the
        /// GetNorroViaThemeOverrides colours, the OpenSans font and fixed hint, autocomplete and
        /// font-size flags. ClearTheme runs first so overrides from a previous app do not carry
        /// over. SetDefaultSettings runs between SetTheme and SetOverrides. Nothing happens if no
        /// theme provider is registered. PrepareApplication later replaces this with the app's own
        /// theme.
        /// </summary>
        public void SetBrireRoTheme()
        {
            var themeProvider = ServiceRegistry.RequestService<IThemeProvider>();
            if (themeProvider == null) return;

            themeProvider.ClearTheme();
            themeProvider.SetTheme("Light");
            SetDefaultSettings();
            themeProvider.SetOverrides(GetNorroViaThemeOverrides());
            themeProvider.SetFont(MobileFont.OpenSans);
            themeProvider.DisplayHintText = true;
            themeProvider.SuppressAutoComplete = false;
            themeProvider.AutoAdjustFontSize = false;
        }

        public List<Tasks.IScheduledTask> Tasks { get; private set; }
        public List<IDynamicFormActionHandler> GlobalHandlers { get; private set; }

        public List<CommsQueueCheck> CommsQueueChecks { get; set; }

        public List<DynamicMenuOption> GlobalMenus { get; private set; }
        public List<UserNotification> UserNotifications { get; private set; }
        public List<string> CachedEntities { get; private set; }
        public List<string> BarcodeTypes { get; set; }
        public bool InBuiltScannerBeepOff { get; set; }
        public List<Environment> Environments { get; private set; }
        public DebugSettings DebugSettings { get; private set; }
        public RegexCacheSettings RegexCacheSettings { get; private set; }
        public float? MapZoomLevel { get; set; }
        public bool AutoZoom { get; set; }
        public bool RetryLogonForCommsIssue { get; set; }
        public Dictionary<NotificationType, VectorTitle> DefaultMessageIcons { get; private set; }
        public LogAreas LogAreas { get; private set; }
        public BarcodeParsingOptions BarcodeParsingOptions { get; set; }
        public DataApplication CurrentApplication { get; private set; }
        public AmazonSettings AmazonSettings { get; private set; }
        public int? CpuMemoryLoggingPeriod { get; private set; }
        public string LocationPermissionMessage { get; set; }
        public BluetoothModel BluetoothDeviceModel { get; set; }
        public string BluetoothDeviceName { get; set; }
        /// <summary>
        /// Backed by _lastModified, which PrepareApplication and RunApplication set from the app's
        /// Timestamp; other code can set it through SetLastModified.
        /// </summary>
        public DateTimeOffset? LastModified => _lastModified;
        private DateTimeOffset? _lastModified;

        public void SetLastModified(DateTimeOffset? lastModified)
        {
            _lastModified = lastModified;
        }

        /// <summary>
        /// Keeps the first validated entry. If the stored metadata for the name has a non-null
        /// Validator, the new one is dropped; otherwise the new one replaces it. For example,
        /// adding A with a validator and then B without one keeps A, while adding A without one and
        /// then B keeps B. A null pm throws NullReferenceException, and a null PropertyName throws
        /// from the dictionary.
        /// </summary>
        public void AddProperty(PropertyMetadata pm)
        {
            lock (_propertySync)
            {
                if (Properties.TryGetValue(pm.PropertyName, out var currentPm) &&
                    currentPm?.Validator != null)
                {
                    return;
                }
                Properties[pm.PropertyName] = pm;
            }
        }

        /// <summary>
        /// Returns null for both a null name and an unknown name instead of throwing.
        /// </summary>
        public PropertyMetadata GetProperty(string propertyName)
        {
            lock (_propertySync)
            {
                return propertyName != null && Properties.TryGetValue(propertyName, out var pm) ? pm : null;
            }
        }

        /// <summary>
        /// Unlike GetProperty, a null name is not checked here, so the dictionary throws
        /// ArgumentNullException.
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            lock (_propertySync)
            {
                return Properties.ContainsKey(propertyName);
            }
        }

        /// <summary>
        /// Returns a copy taken under the lock, so the caller can iterate it while other threads
        /// keep adding properties.
        /// </summary>
        public List<PropertyMetadata> GetPropertyList()
        {
            lock (_propertySync)
            {
                return Properties.Values.ToList();
            }
        }

        /// <summary>
        /// A config matches when its own ProcessConfigId equals the id or when any of its Processes
        /// has that ProcessId. The first match in list order wins, and null is returned when
        /// nothing matches.
        /// </summary>
        public DynamicProcessConfig GetProcessConfig(string processId)
        {
            return _configuration.FirstOrDefault(f =>
                f.ProcessConfigId == processId || f.Processes.Any(p => p.ProcessId == processId));
        }

        public DynamicProcessConfig StartApplication(bool resetToFluidAgentLogin = false)
        {
            var cdb = ServiceRegistry.RequireService<IConfigurationDatabase>();
            var fileConfig = ServiceRegistry.RequireService<IFilesystemConfigurationProvider>();

            // Only turns cached logging on, for devices without public-folder support; it never
            // turns it back off here.
            if (ServiceRegistry.RequestService<IDeviceInfoService>() != null &&
                !ServiceRegistry.RequestService<IDeviceInfoService>().IsPublicFolderSupported)
            {
                LoggingHelper.CacheLogging = true;
            }

            // The log file is rolled and the previous app cleared first, so the server API drops
            // that app's environments before a new app is chosen.
            SetRollingLogFile();
            ClearCurrentApplication();

            var appsAvailable = cdb.Any(ApplicationSource.LocalStorage);

            // LoadConfiguration always runs, even when local-storage apps were already found, so
            // its loading side effects happen on every start.
            var isFileConfigAvailable = fileConfig.LoadConfiguration();


            if (appsAvailable || isFileConfigAvailable)
            {
                // New-style configuration found, change configuration provider
                ConfigurationUpdateProvider = new FilesystemConfigurationUpdateProvider();
            }

            // Only the light app records are read here; the full record is fetched with FindApp
            // only when exactly one app exists.
            var apps = cdb.GetLightApps().ToList();

            var viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();

            // Set BrireRo
            SetBrireRoTheme();

            // Asks the view model, if one exists yet, to pick up the theme just set; the theme is
            // set whichever screen follows.
            viewModel?.CheckThemeChange();

            ConfigFile configFile = null;
            // A reset request always wins, even when apps are installed. Otherwise the screen
            // follows the app count: 0 goes to provisioning, 2 or more to the selector, 1 straight
            // into the app.
            if (apps.Count == 0 || resetToFluidAgentLogin)
            {
                // No applications, go to provisioning
                configFile = CreateProvisioningConfig();
            }
            else if (apps.Count > 1)
            {
                // Multiple applications available, load the app selector
                configFile = CreateAppSelectorConfig(apps);
            }
            else
            {
                // One application available, skip app selector and go directly to the application
                var app = cdb.FindApp(apps.First().Id);
                // Null when the configuration fails to load or when the provisioning details are
                // missing.
                var processConfig = PrepareApplication(app, cdb);

                // A config with no processes counts as a failed launch, because a process is
                // needed to start from.
                if (processConfig != null && processConfig.Processes.Count > 0)
                {
                    viewModel?.SetLoadingState(false);
                    return processConfig;
                }
                configFile = CreateProvisioningConfig();
                // On a cold start there may be no view model yet. A Process and view model are
                // built around the provisioning config and registered so the failure flags below
                // have a property bag to go into.
                if (viewModel == null)
                {
                    ServiceRegistry.RegisterService<IProcess>(new Process(configFile.ProcessConfig));
                    viewModel = new DynamicFormViewModelShared(ServiceRegistry.RequireService<IProcess>(), null);
                    ServiceRegistry.RegisterService<IDynamicFormViewModelShared>(viewModel);
                }
                // These flags tell the provisioning screen that launching the stored app failed
                // and a re-login is needed.
                if (viewModel?.PropertyBag != null)
                {
                    viewModel?.PropertyBag.UpdateBag("Default_Provisioning_Relogin", true, PropertyBag.PropertyBagUpdateType.Default);
                    viewModel?.PropertyBag.UpdateBag("Default_Provisioning_Download_Failed", true, PropertyBag.PropertyBagUpdateType.Default);
                    viewModel?.PropertyBag.UpdateBag("Default_Provisioning_Status", $"Failed to launch configuration", PropertyBag.PropertyBagUpdateType.Default);
                }
            }
            // Loading state is cleared on every path that reaches here; the single-app success
            // path clears it before its early return.
            viewModel?.SetLoadingState(false);
            return configFile.ProcessConfig;
        }

        /// <summary>
        /// Does nothing if an app is already running, if the app name is not found, or if there is
        /// no current process to push onto. Loading state is set before RunApplication so the UI
        /// shows progress while the app loads.
        /// </summary>
        public async Task FindAndStartApplication(string appName)
        {
            if (CurrentApplication != null) return;

            var cdb = ServiceRegistry.RequestService<IConfigurationDatabase>();
            var app = cdb?.FindApp(appName);
            if (app != null)
            {
                var viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                if (viewModel?.CurrentProcess != null)
                {
                    viewModel.SetLoadingState(true);
                    await RunApplication(app.Id, viewModel.CurrentProcess);
                }
            }
        }

        /// <summary>
        /// Always returns true, whatever happens. When PrepareApplication returns null, the
        /// provisioning config is used instead. The first process of the resulting config is pushed
        /// onto the given process, and loading state is cleared only after a successful push. An
        /// unknown appId does nothing.
        /// </summary>
        public async Task<bool> RunApplication(int appId, IProcess process)
        {
            var cdb = ServiceRegistry.RequireService<IConfigurationDatabase>();
            var app = cdb.FindApp(appId);
            if (app != null)
            {
                var processConfig = PrepareApplication(app, cdb) ?? CreateProvisioningConfig().ProcessConfig;

                if (processConfig != null && processConfig.Processes.Any())
                {
                    _lastModified = app.Timestamp;
                    await process.PushProcess(processConfig.Processes.First().ProcessId, null, null);

                    var viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                    viewModel?.SetLoadingState(false);
                }
            }
            return true;
        }

        /// <summary>
        /// Matches by case-insensitive prefix of the absolute URI; entries with a null BaseUrl are
        /// skipped and the first match in list order wins. For example, a BaseUrl of "X/api"
        /// matches "X/api/orders", so a shorter entry listed earlier hides a longer one after it. A
        /// null baseUri throws when the lambda runs.
        /// </summary>
        public Environment FindEnvironment(Uri baseUri)
        {
            var environments = Environments;
            return environments?.FirstOrDefault(
                e => e.BaseUrl != null && baseUri.AbsoluteUri.StartsWith(e.BaseUrl, StringComparison.CurrentCultureIgnoreCase));
        }

        private DynamicProcessConfig PrepareApplication(DataApplication app, IConfigurationDatabase cdb)
        {
            var viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            viewModel?.SetLoadingState(true);
            lock (syncObject)
            {
                // Clearing under syncObject keeps concurrent readers of the process list from
                // seeing it half emptied while the new app loads.
                _configuration.Clear();
            }
            Properties.Clear();

            // Everything after this relies on the settings filled in by this load; on null the
            // method ends loading and returns before changing any service state.
            var config = LoadApplicationConfig(app, cdb);
            if (config == null)
            {
                viewModel?.SetLoadingState(false);
                return null;
            }

            // Runs only after the app configuration has loaded successfully.
            GetDebugPageConfig();

            // The app database is renamed to include the app id before it is created or opened.
            // For example, Name "Stock" and Id 7 turn "Stockdb.db3" into "Stock7db.db3", so apps
            // with the same name keep separate databases.
            var sourceName = app.Name + @"db.db3";
            var destName = string.Format("{0}{1}db.db3", app.Name, app.Id);

            var storageProvider = ServiceRegistry.RequestService<IStorageProvider>();
            storageProvider?.MoveFile(sourceName, destName);

            var dbc = ServiceRegistry.RequireService<IDatabaseCreator>();
            dbc.CreateApplicationDatabase(destName);

            if (app.Source == ApplicationSource.MobileConfigurationService)
            {
                // the provisioning page stored the service's URL; only the run that provisioned has it in AppSettings
                AppSettings.MCSProvisioningUrl = (string)JToken.Parse(storageProvider?.ReadFile("Default_Provisioning_Properties") ?? "{}")["Default_MCS_Provisioning_Url"] ?? AppSettings.MCSProvisioningUrl;
                // Apps from the configuration service get their own provisioning manager,
                // registered before the provisioning checks further down ask for one.
                ServiceRegistry.RegisterService<IAppProvisioningManager>(new AppProvisioningMCSManager());
            }

            // Applies the theme values loaded above, in the same order as SetBrireRoTheme, so the
            // start-up look is fully replaced.
            var themeProvider = ServiceRegistry.RequestService<IThemeProvider>();
            if (themeProvider != null)
            {
                themeProvider.ClearTheme();
                themeProvider.SetTheme(Theme);
                if (ThemeOverrides != null && ThemeOverrides.Count > 0)
                    themeProvider.SetOverrides(ThemeOverrides);
                else
                {
                    themeProvider.SetOverrides(GetNorroViaThemeOverrides());
                }

                themeProvider.SetFont(MobileFont);
                themeProvider.DisplayHintText = DisplayHintText;
                themeProvider.SuppressAutoComplete = SuppressAutoComplete;
                themeProvider.AutoAdjustFontSize = AutoAdjustFontSize;

                //check theme
                viewModel?.CheckThemeChange();
            }

            var apiService = ServiceRegistry.RequireService<IServerApi>();

            // Without a BaseUrl the server API keeps its previous base URL and environments. The
            // true passed to SetEnvironments here differs from the false used by UpdateApp.
            if (!string.IsNullOrEmpty(app.BaseUrl))
            {
                apiService.BaseUrl = app.BaseUrl;
                apiService.SetEnvironments(Environments, true);
                // A BaseUrl that cannot be parsed as an absolute URI throws here; the error is
                // swallowed and the poison message URL is left unchanged.
                try
                {
                    PoisonMessageClient.PoisonMessageServiceUrl = new Uri(app.BaseUrl);
                }
                catch (Exception)
                {
                    // Ignore
                }
            }

            // Runs after the theme and server URL are set, so the view model sees the new
            // application's settings.
            viewModel?.ApplyConfigurationSettings();

            if (ALKSettings != null)
            {
                ServiceRegistry.RequestService<ICoPilotProvider>()?.License(ALKSettings);
            }

            // The tracker is reset before SetLastModified below, so tracking restarts from this
            // app's timestamp.
            ServiceRegistry.RequestService<ILastModifiedTracker>()?.Reset();

            ServiceRegistry.RequireService<TaskManager>().SetAppTasks();

            // Set only after setup succeeds; FindAndStartApplication uses a non-null value to skip
            // a second launch.
            CurrentApplication = app;

            SetLastModified(CurrentApplication.Timestamp);

            // Only test-bed and configuration-service apps check the stored provisioning
            // properties. There are three cases: the file names a different customer, there is no
            // file, or neither the file nor the app gives a customer name.
            if (app.Source == ApplicationSource.TestBed ||
                app.Source == ApplicationSource.MobileConfigurationService)
            {
                var loggingHandler = ServiceRegistry.RequestService<ILoggingHandler>();

                var properties = storageProvider?.ReadFile("Default_Provisioning_Properties");
                if (!string.IsNullOrEmpty(properties))
                {
                    var props = JToken.Parse(properties);
                    var customerName = (string)props?["Default_Provisioning_Customer_Name"];
                    // For example, a stored customer "A" with app customer "B" rewrites the file
                    // to "B" and clears the token so the next sign-in uses the new customer. An
                    // empty name on either side leaves the file unchanged.
                    if (!string.IsNullOrEmpty(customerName) && !string.IsNullOrEmpty(app.CustomerName) && customerName != app.CustomerName)
                    {
                        loggingHandler?.LogMessage(Handlers.DiagnosticsHandlers.LoggingLevel.Information, $"Provisioning: Switching customer from {customerName} to {app.CustomerName}");
                        props["Default_Provisioning_Customer_Name"] = app.CustomerName;
                        storageProvider.SaveFile("Default_Provisioning_Properties", props.ToString());
                        ServiceRegistry.RequestService<IAppProvisioningManager>()?.ClearToken();
                    }
                }
                else if (!string.IsNullOrEmpty(app.CustomerName))
                {
                    // Without a stored file, one is created from the app's customer name, the
                    // device hardware id as user name and the configured provisioning URL, and any
                    // old token is cleared.
                    loggingHandler?.LogMessage(Handlers.DiagnosticsHandlers.LoggingLevel.Information, $"Provisioning: Creating default provisioning file for {app.CustomerName}");
                    var deviceInfo = ServiceRegistry.RequestService<IDeviceInfoService>();
                    var provisioningSettings = new JObject();
                    provisioningSettings.Add("Default_Provisioning_Customer_Name", app.CustomerName);
                    provisioningSettings.Add("Default_Provisioning_User_Name", deviceInfo?.HardwareId);
                    // Populate default url from app settings
                    provisioningSettings.Add("Default_Provisioning_Url", AppSettings.ProvisioningUrl);
                    storageProvider.SaveFile("Default_Provisioning_Properties", provisioningSettings.ToString());
                    ServiceRegistry.RequestService<IAppProvisioningManager>()?.ClearToken();
                }
                else
                {
                    // CurrentApplication and the loaded configuration stay as set above even
                    // though null is returned. StartApplication then falls back to the
                    // provisioning screen, and RunApplication uses the provisioning config.
                    loggingHandler?.LogMessage(Handlers.DiagnosticsHandlers.LoggingLevel.Error, $"Provisioning: No provisioning details set");
                    viewModel?.SetLoadingState(false);
                    ServiceRegistry.RequestService<INotificationService>()?.ShowMessage(new DynamicControlMessage { LCID = "*", Caption = "Provisioning Error",
                        Message = @"There are no provisioning details saved for this device. Please enter the Customer Name and Username and reprovision." },
                        NotificationType.Ok, null, false);
                    return null;
                }
            }
            return config;
        }

        /// <summary>
        /// Reads ConfigurationVersion from the app's global configuration JSON and falls back to
        /// "0.1.1" when the key is missing. An unknown appId leaves the current value as it is.
        /// </summary>
        public void UpdateAppVersion(int appId)
        {
            var myApp = ServiceRegistry.RequestService<IConfigurationDatabase>().FindApp(appId);
            if(myApp != null)
            {
                var json = myApp.GlobalConfiguration.ParseJsonIgnoreLineInfo();
                var jToken = json.SelectToken(@"ConfigurationVersion");
                ConfigurationVersion = jToken != null ? jToken.Value<string>() : @"0.1.1";
            }
        }

        /// <summary>
        /// Reloads the configuration of an app without clearing the process list or property
        /// metadata, moving its database, reapplying the theme or changing CurrentApplication. The
        /// result of LoadApplicationConfig is ignored, and environments are set with false rather
        /// than the true used at first launch.
        /// </summary>
        public void UpdateApp(int appId)
        {
            var cdb = ServiceRegistry.RequestService<IConfigurationDatabase>();
            var app = cdb.FindApp(appId);
            if (app != null)
            {
                LoadApplicationConfig(app, cdb);

                var apiService = ServiceRegistry.RequestService<IServerApi>();
                if (apiService != null && !string.IsNullOrEmpty(app.BaseUrl))
                {
                    apiService.BaseUrl = app.BaseUrl;
                    apiService.SetEnvironments(Environments, false);
                }

                ServiceRegistry.RequestService<TaskManager>()?.SetAppTasks();
            }
        }

        /// <summary>
        /// Environments are cleared only when the current app has a BaseUrl, the same condition
        /// PrepareApplication uses before setting them. StartApplication calls this before choosing
        /// an app, and it also resets DebugSettings.
        /// </summary>
        public void ClearCurrentApplication()
        {
            var apiService = ServiceRegistry.RequestService<IServerApi>();
            if (apiService != null && CurrentApplication != null &&
                !string.IsNullOrEmpty(CurrentApplication.BaseUrl))
            {
                apiService.ClearEnvironments();
            }

            CurrentApplication = null;
            DebugSettings = null;
        }
    }
}
