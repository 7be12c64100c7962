/*
 * Keeps the in-memory list of process configs (_configuration) and the property metadata they use,
 * and fills them from several sources: forms passed to CacheForm, configs loaded from the bundle
 * provider, and configs built in code for the app selector, provisioning, annotated images and the
 * built-in debug pages. Most paths add a DynamicProcessConfig to _configuration and then register
 * its PropertyMetadata through AddProperty. Lookups by ProcessConfigId decide whether an entry is
 * replaced, reused or skipped. The same class also swaps the registered logging and exception
 * handlers for a rolling file logger and switches the trace provider on or off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Smartphone.Core.Business.ConfigGenerators;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Generators;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers;
using Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers;
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.Configuration.Templating;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Profiler;
using Smartphone.Core.Framework.Tracing;

namespace Smartphone.Core.Business.Configuration
{
    public partial class ConfigurationManager : IConfigurationManager
    {
        #region Support for Log file output

        /// <summary>
        /// Registers and starts a SeqTracingProvider when trace logging is requested. Otherwise it
        /// removes and stops the registered provider only when that provider is a
        /// SeqTracingProvider, so a provider of any other type stays registered.
        /// </summary>
        private static void SetupTracing(bool initializeTraceLogging, TraceLevel traceLevel, SourceOperation operation)
        {
            if (initializeTraceLogging)
            {
                SeqTracingProvider tracingProvider = new SeqTracingProvider
                {
                    TraceLevel = traceLevel,
                    SourceOperations = operation
                };

                ServiceRegistry.RegisterService<ITracingProvider>(tracingProvider);
                Framework.Tracing.Tracing.Initialize();
            }
            else
            {
                if (ServiceRegistry.RequestService<ITracingProvider>() is SeqTracingProvider)
                {
                    ServiceRegistry.RemoveService<ITracingProvider>();
                    Framework.Tracing.Tracing.Stop();
                }
            }
        }

        /// <summary>
        /// Replaces the registered logging and exception handlers with a rolling file handler and a
        /// LoggingExceptionHandler, then turns tracing on with the same settings.
        /// </summary>
        public void SetRollingLogFile()
        {
            RollingFileLoggingHandler fh = new RollingFileLoggingHandler();
            // These settings feed both the file handler and SetupTracing below: a log
            // subdirectory, a limit of two files of 1,000,000 bytes each, and Diagnostic trace
            // level with trace logging and framework events enabled.
            RollingFileSettings setting = new RollingFileSettings
            {
                SubDirectory = "log-MobileSTAR",
                FileCountLimit = 2,
                MaxFileSizeInByte = 1000000,
                TraceLevel = TraceLevel.Diagnostic,
                InitializeTraceLogging = true,
                LogFrameworkEvents = true
            };

            fh.Initialise(setting, true, false, LogAreas.None);

            // Both services are removed before registering, so the new handler and exception
            // handler are never registered alongside the ones they replace.
            ServiceRegistry.RemoveService<ILoggingHandler>();
            ServiceRegistry.RemoveService<IExceptionHandler>();

            ServiceRegistry.RegisterService<ILoggingHandler>(fh);
            ServiceRegistry.RegisterService<IExceptionHandler>(new LoggingExceptionHandler());

            // InitializeTraceLogging is set to true above, so this call always takes the branch
            // that registers a new SeqTracingProvider.
            SetupTracing(setting.InitializeTraceLogging, setting.TraceLevel, setting.SourceOperation);
        }

        #endregion

        #region Save and Load configuration files

        /// <summary>
        /// Replaces any cached config that has the same ProcessConfigId. The new config is added
        /// only when appId is 0, no application is current, or appId matches the current one. For
        /// example, with appId 5 and current application 3, the old copy is removed, nothing is
        /// added, and the properties below are still registered.
        /// </summary>
        public void CacheForm(int appId, ConfigFile configProcess)
        {
            lock (syncObject)
            {
                DynamicProcessConfig config =
                    _configuration.FirstOrDefault(c => c.ProcessConfigId == configProcess.ProcessConfig.ProcessConfigId);
                if (config != null)
                {
                    _configuration.Remove(config);
                }

                if (appId == 0 || CurrentApplication == null || CurrentApplication.Id == appId)
                {
                    _configuration.Add(configProcess.ProcessConfig);
                }
            }

            // Properties are registered after the lock is released, whether or not the config was
            // added.
            foreach (PropertyMetadata property in configProcess.Properties)
            {
                AddProperty(property);
            }
        }

        #endregion

        #region Return process info and control over for update of dynamic metadata

        /// <summary>
        /// The projection is deferred, so it reads _configuration when enumerated rather than when
        /// called. Each entry maps ProcessConfigId to Name and LastModified to Timestamp.
        /// </summary>
        public IEnumerable<DataProcessInfo> GetProcessInfo()
        {
            return _configuration.Select(c => new DataProcessInfo
            {
                Name = c.ProcessConfigId,
                Timestamp = c.LastModified,
            });
        }

        #endregion

        #region Load and save and create dynamic config.

        /// <summary>
        /// Returns the cached config when one with the same id exists, and then the properties of
        /// cf are not registered. Otherwise it adds cf.ProcessConfig under the lock, registers its
        /// properties and returns it.
        /// </summary>
        private DynamicProcessConfig LoadConfig(ConfigFile cf)
        {
            DynamicProcessConfig inMemConfig =
                _configuration.FirstOrDefault(c => c.ProcessConfigId == cf.ProcessConfig.ProcessConfigId);
            if (inMemConfig != null)
            {
                return inMemConfig;
            }

            lock (syncObject)
            {
                _configuration.Add(cf.ProcessConfig);
            }

            foreach (PropertyMetadata property in cf.Properties)
            {
                AddProperty(property);
            }

            return cf.ProcessConfig;
        }

        private ConfigFile CreateAppSelectorConfig(IEnumerable<DataApplication> apps)
        {
            // A bundle-supplied AppSelectorPage.cfg takes precedence, and the factory default is
            // used only when the bundle yields nothing.
            ConfigFile cf = LoadBundleConfig("AppSelectorPage.cfg") ?? AppSelectorConfigFactory.Create();
            cf = AppSelectorConfigFactory.ModifyForAppImages(cf, apps);

            // MinValue makes this generated config report the earliest possible timestamp through
            // GetProcessInfo.
            cf.ProcessConfig.LastModified = DateTimeOffset.MinValue;
            // LoadBundleConfig has already added the bundle's ProcessConfig, and
            // ModifyForAppImages may return another object with the same id. Without this removal,
            // LoadConfig would find that earlier entry and return it instead of adding the
            // modified config.
            _configuration.RemoveAll(cf1 => cf1.ProcessConfigId == cf.ProcessConfig.ProcessConfigId);

            LoadConfig(cf);

            return cf;
        }

        /// <summary>
        /// Returns null when no IBundleProcessProvider is registered or it finds no file. On
        /// success it adds the config and its properties directly, without taking syncObject. A
        /// non-empty Theme is stored and also passed to the theme provider.
        /// </summary>
        private ConfigFile LoadBundleConfig(string fileName)
        {
            ConfigFile configFile = ServiceRegistry.RequestService<IBundleProcessProvider>()?.LoadConfig(fileName);
            if (configFile != null)
            {
                _configuration.Add(configFile.ProcessConfig);
                foreach (PropertyMetadata property in configFile.Properties)
                {
                    AddProperty(property);
                }

                if (!string.IsNullOrEmpty(configFile.Theme))
                {
                    Theme = configFile.Theme;
                    ServiceRegistry.RequestService<IThemeProvider>().SetTheme(Theme);
                }

                return configFile;
            }

            return null;
        }
        #endregion

        #region Temp store

        /// <summary>
        /// Empties only the in-memory configs and properties; unlike ClearAllConfiguration, it
        /// leaves the configuration database and the running application alone.
        /// </summary>
        public void ClearTempStore()
        {
            _configuration.Clear();
            Properties.Clear();
        }

        #endregion

        #region ReProvision

        /// <summary>
        /// The database is purged and memory cleared before StartApplication(true), so the restart
        /// begins with no stored or cached configuration.
        /// </summary>
        public void ClearAllConfiguration()
        {
            ServiceRegistry.RequireService<IConfigurationDatabase>().Purge();
            _configuration.Clear();
            Properties.Clear();
            StartApplication(true);
        }

        #endregion

        #region Autoprovisioning

        /// <summary>
        /// Returns without action when either value is null or empty, or when no shared form view
        /// model is registered.
        /// </summary>
        public void AutoProvision(string user, string company)
        {
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(company))
            {
                return;
            }

            IDynamicFormViewModelShared model = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            if (model == null)
            {
                return;
            }

            // Writing the values into the property bag before raising the event means the login
            // handlers see them as if they had been typed in.
            model.PropertyBag.UpdateBag("Default_Provisioning_Customer_Name", company, PropertyBag.PropertyBagUpdateType.Default);
            model.PropertyBag.UpdateBag("Default_Provisioning_User_Name", user, PropertyBag.PropertyBagUpdateType.Default);

            // Raises the same ButtonPress action a control named LoginButton would, with null as
            // the second argument.
            model.ProcessEvent(new DynamicFormAction(ActionType.ButtonPress){Identifier = "LoginButton"}, null);
        }

        #endregion

        public ConfigFile CreateProvisioningConfig()
        {
            // A bundle-supplied FluidAgentPage.cfg replaces the built-in provisioning process, and
            // none of the properties below are registered in that case.
            ConfigFile cf = LoadBundleConfig("FluidAgentPage.cfg");
            if (cf != null)
            {
                return cf;
            }

            // The built-in process is added without taking syncObject.
            ProvisioningConfig process = new ProvisioningConfig();
            _configuration.Add(process);
            AddProperty(new PropertyMetadata { PropertyName = "Default_Provisioning_Status", PropertyType = MetadataType.String });
            // A calculated property whose generator is given four strings of growing dots.
            AddProperty(new PropertyMetadata { PropertyName = "Default_Provisioning_Progress_Bar", PropertyType = MetadataType.Calculated, ValueGenerator = new CyclicalValueGenerator { Values = new List<string>{".", ". . .", ". . . . .", ". . . . . . ."} } });
            AddProperty(new PropertyMetadata { PropertyName = "Default_Provisioning_Download_Failed", PropertyType = MetadataType.Boolean });
            AddProperty(new PropertyMetadata { PropertyName = "Default_Provisioning_CoreVersion", PropertyType = MetadataType.String });
            AddProperty(new PropertyMetadata { PropertyName = "Default_Provisioning_AppVersion", PropertyType = MetadataType.String });
            AddProperty(new PropertyMetadata { PropertyName = "Default_Provisioning_Url", PropertyType = MetadataType.String });
            AddProperty(new PropertyMetadata { PropertyName = "Default_MCS_Provisioning_Url", PropertyType = MetadataType.String });
            // Customer and user names must be 1 to 100 characters long, and the validator names
            // them by FriendlyName.
            AddProperty(new PropertyMetadata { PropertyName = "Default_Provisioning_Customer_Name", PropertyType = MetadataType.String, Validator = new StringLengthValidator(1, 100){FriendlyName = "customer name"} });
            AddProperty(new PropertyMetadata { PropertyName = "Default_Provisioning_User_Name", PropertyType = MetadataType.String, Validator = new StringLengthValidator(1, 100) { FriendlyName = "username" } });
            AddProperty(new PropertyMetadata { PropertyName = "Default_Provisioning_Connection", PropertyType = MetadataType.String });
            
            // The returned ConfigFile carries only the process, because its properties were
            // already registered directly above.
            return new ConfigFile {ProcessConfig = process};
        }

        public void CreateAnnotatedImageConfig(string propertyName, string imageKey, string processName)
        {
            // Nothing is built when a process with this name already exists, so repeated calls for
            // the same name are no-ops.
            if (_configuration.Any(cf => cf.ProcessConfigId == processName))
            {
                return;
            }

            // Page and control ids derive from imageKey. For "Map" this gives page
            // "DynamicGenerated_MapPage", control "DynamicGenerated_MapControl", and an image Url
            // of "api/settings/Map".
            string page = "DynamicGenerated_" + imageKey + "Page";

            ConfigFile cf = new ConfigFile();
            cf.ProcessConfig = new DynamicProcessConfig
            {
                ProcessConfigId = processName,
                Processes = new List<DynamicProcess>
                {
                    new DynamicProcess
                    {
                        DestinationPageId = page,
                        ProcessId = processName,
                        Handlers = new List<Handlers.IProcessActionHandler>
                        {
                            new PopulatePropertiesProcessHandler
                            {
                                // Runs on ProcessCanceled with PassAll set, attached to the
                                // process rather than the page.
                                ProcessActionInfo = new ProcessAction(ProcessActionType.ProcessCanceled),
                                PassAll = true,
                            }
                        }
                    }
                },
                Pages = new List<DynamicPage>
                {
                    new DynamicPage
                    {
                        PageId = page,
                        HideNext = true,
                        Title = imageKey,
                        Controls = new List<DynamicControl>
                        {
                            new DynamicAnnotatedImageControl
                            {
                                // Only circle annotations are offered, drawn in #FF0000, and the
                                // annotated result is bound to propertyName.
                                SupportedAnnotations = AnnotationType.Circle,
                                ImageSource = new DynamicImageControl
                                {
                                    ControlName = "DynamicGenerated_" + imageKey + "Control",
                                    UseDefaultBaseUrl = true,
                                    UseServerApi = true,
                                    Url = "api/settings/" + imageKey,
                                    FileName = imageKey,
                                    SettingName = imageKey, 
                                    UseStaticImage = true
                                },
                                AnnotationColor = "#FF0000",
                                MetadataProperty = propertyName,
                            }
                        }
                    }
                }
            };

            // Only the process config is added; the ConfigFile wrapper carries no properties, and
            // nothing is passed to AddProperty.
            _configuration.Add(cf.ProcessConfig);
        }

        #region Built-in debug pages

        /// <summary>
        /// Property names, process ids and button names shared between the handlers and controls of
        /// the built-in pages, so each identifier appears once.
        /// </summary>
        private const string DebugProcessListProperty = "Default_Debug_Process_List";
        private const string DebugProfilerReportProperty = "Default_Debug_Profiler_Report";
        private const string DebugProfilerButton = "Default_Debug_Profiler_Button";
        private const string ProvisioningPasswordProcessId = "Default_Provisioning_Password_Process";
        private const string ProvisioningPasswordProperty = "Default_Provisioning_Password";
        private const string ProvisioningPasswordButton = "Default_Provisioning_Password_Button";

        /// <summary>
        /// Adds the built-in debug page (opened from the debug menu), the profiler report page (opened from the
        /// profiler menu) and the provisioning password page (opened from the Provisioning menu when the debug settings
        /// give a provisioning password), unless the application brings its own processes of the same ids.
        /// </summary>
        private void GetDebugPageConfig()
        {
            if (GetProcessConfig(DebugProcessId) == null)
            {
                lock (syncObject)
                {
                    // On page load, the debug page loads the debug settings and fills the process
                    // list. The Profiler button pushes the profiler process and is shown only when
                    // DebugSettings_AllowProfiling equals bool.TrueString ("True").
                    _configuration.Add(CreateDebugPageProcess(DebugProcessId, "Default_Debug_Page", "Debug", new List<IDynamicFormActionHandler>
                    {
                        new LoadDebugSettingsHandler { ActionInfo = new DynamicFormAction(ActionType.PageLoad) },
                        new GetProcessListHandler { ActionInfo = new DynamicFormAction(ActionType.PageLoad), ResultProperty = DebugProcessListProperty },
                        new PushProcessActionHandler { ActionInfo = new DynamicFormAction(ActionType.ButtonPress) { Identifier = DebugProfilerButton }, ProcessId = ProfilerProcessId }
                    }, new List<DynamicControl>
                    {
                        CreateDebugList(DebugProcessListProperty, new Cell { ValueProperty = "Name", PercentageWidth = 60 }, new Cell { ValueProperty = "Timestamp", PercentageWidth = 40 }),
                        new DynamicButtonControl
                        {
                            ControlName = DebugProfilerButton,
                            Labels = new List<DynamicControlLabel> { new DynamicControlLabel { LCID = "*", LabelText = "Profiler" } },
                            VisibilityCondition = new EqualityCondition { PropertyName = "DebugSettings_AllowProfiling", ComparisonValue = bool.TrueString }
                        }
                    }));
                }
                // Registered after the lock is released, only when the page was created here.
                AddProperty(new PropertyMetadata { PropertyName = DebugProcessListProperty, PropertyType = MetadataType.List });
            }

            if (GetProcessConfig(ProfilerProcessId) == null)
            {
                lock (syncObject)
                {
                    // Shows the average-time handler report in three columns of 50, 30 and 20
                    // percent.
                    _configuration.Add(CreateDebugPageProcess(ProfilerProcessId, "Default_Debug_Profiler_View_Page", "Profiler", new List<IDynamicFormActionHandler>
                    {
                        new GetProfilerReportHandler { ActionInfo = new DynamicFormAction(ActionType.PageLoad), ReportType = ProfilerReportType.AverageTimeHandlers, ResultProperty = DebugProfilerReportProperty }
                    }, new List<DynamicControl>
                    {
                        CreateDebugList(DebugProfilerReportProperty, new Cell { ValueProperty = "Name", PercentageWidth = 50 }, new Cell { ValueProperty = "AverageTime", PercentageWidth = 30 }, new Cell { ValueProperty = "ExecutionCount", PercentageWidth = 20 })
                    }));
                }
                AddProperty(new PropertyMetadata { PropertyName = DebugProfilerReportProperty, PropertyType = MetadataType.List });
            }

            if (GetProcessConfig(ProvisioningPasswordProcessId) == null)
            {
                // One action instance is shared by both condition handlers, so a single OK press
                // evaluates both. Their conditions are opposites, so exactly one acts: a mismatch
                // shows "Incorrect password", and a match cancels the application with
                // ResetToFluidAgentLogin.
                var pressed = new DynamicFormAction(ActionType.ButtonPress) { Identifier = ProvisioningPasswordButton };
                lock (syncObject)
                {
                    _configuration.Add(CreateDebugPageProcess(ProvisioningPasswordProcessId, "Default_Provisioning_Password_Page", "Provisioning", new List<IDynamicFormActionHandler>
                    {
                        new LoadDebugSettingsHandler { ActionInfo = new DynamicFormAction(ActionType.PageLoad) },
                        new BasicConditionHandler
                        {
                            ActionInfo = pressed,
                            Condition = ProvisioningPasswordCondition(true),
                            Handler = new DynamicFormNotificationHandler { NotificationMessages = new List<DynamicControlMessage> { new DynamicControlMessage { LCID = "*", Message = "Incorrect password" } } }
                        },
                        new BasicConditionHandler { ActionInfo = pressed, Condition = ProvisioningPasswordCondition(false), Handler = new CancelApplicationHandler { ResetToFluidAgentLogin = true } }
                    }, new List<DynamicControl>
                    {
                        new DynamicTextControl
                        {
                            // The text control's name and bound property are the same, and Secure
                            // is set on it.
                            ControlName = ProvisioningPasswordProperty,
                            MetadataProperty = ProvisioningPasswordProperty,
                            Secure = true,
                            Labels = new List<DynamicControlLabel> { new DynamicControlLabel { LCID = "*", LabelText = "Password" } }
                        },
                        new DynamicButtonControl
                        {
                            ControlName = ProvisioningPasswordButton,
                            Labels = new List<DynamicControlLabel> { new DynamicControlLabel { LCID = "*", LabelText = "OK" } }
                        }
                    }));
                }
                AddProperty(new PropertyMetadata { PropertyName = ProvisioningPasswordProperty, PropertyType = MetadataType.String });
            }
        }

        /// <summary>Whether the password typed is (or, <paramref name="not"/>, is not) the provisioning password of the debug settings, to the letter.</summary>
        private static EqualityCondition ProvisioningPasswordCondition(bool not)
        {
            // Compares against the value of another property-bag entry,
            // DebugSettings_ProvisioningPassword, rather than a fixed string. NotCondition inverts
            // the result.
            return new EqualityCondition
            {
                PropertyName = ProvisioningPasswordProperty,
                PropertyBagComparisonValue = "DebugSettings_ProvisioningPassword",
                Transforms = new List<IValueTransform>(),
                NotCondition = not
            };
        }

        /// <summary>
        /// Builds a config with one process whose DestinationPageId points at its single page. The
        /// handlers sit on the page, and LastModified is MinValue like the other generated configs.
        /// </summary>
        private static DynamicProcessConfig CreateDebugPageProcess(string processId, string pageId, string title, List<IDynamicFormActionHandler> handlers, List<DynamicControl> controls)
        {
            return new DynamicProcessConfig
            {
                ProcessConfigId = processId,
                LastModified = DateTimeOffset.MinValue,
                Processes = new List<DynamicProcess>
                {
                    new DynamicProcess
                    {
                        ProcessId = processId,
                        DestinationPageId = pageId
                    }
                },
                Pages = new List<DynamicPage>
                {
                    new DynamicPage
                    {
                        PageId = pageId,
                        Title = title,
                        HideNext = true,
                        Handlers = handlers,
                        Controls = controls
                    }
                }
            };
        }

        /// <summary>
        /// One row template with one row holding the given cells in order. The control name and the
        /// bound list property are both listProperty, and callers pass widths summing to 100
        /// (60+40, 50+30+20).
        /// </summary>
        private static DynamicListControl CreateDebugList(string listProperty, params Cell[] cells)
        {
            return new DynamicListControl
            {
                ControlName = listProperty,
                MetadataProperty = listProperty,
                RowTemplates = new List<ListTemplate>
                {
                    new ListTemplate
                    {
                        Rows = new List<Row> { new Row { Cells = cells.ToList() } }
                    }
                }
            };
        }

        #endregion
    }
}
