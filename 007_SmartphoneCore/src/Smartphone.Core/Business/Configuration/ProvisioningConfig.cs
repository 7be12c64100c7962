/*
 * Builds the default provisioning process as data: one page, its controls and a list of action
 * handlers, each keyed by the action that triggers it. Page load fills the version labels, the
 * platform-configured tenant and user name, and the provisioning URLs. Post load then either
 * raises the DownloadProvisioning custom action or sets DownloadFailed to "true" so the Download
 * button appears. A Download press, or a Configure QR scan that yields both names, validates the
 * form, saves the entered values to isolated storage and raises the same custom action, which runs
 * the provisioning switch and load handlers and then starts the application. All state passes
 * through the string-keyed properties declared below.
 */
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.GeneralHandlers;
using Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers;
using Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers;
using System;

namespace Smartphone.Core.Business.Configuration
{
    public class ProvisioningConfig : DynamicProcessConfig
    {
        /// <summary>
        /// Property keys and ids shared by the controls, conditions and handlers below. A control
        /// shows a property and a handler writes it through the same key, so changing a value here
        /// retargets both sides at once. Literal strings elsewhere in this file that spell the same
        /// keys do not follow such a change, such as the QR mapping's customer and user name keys.
        /// </summary>
        public const string ProvisioningProcessId = "Default_Provisioning_Process";
        public const string CustomerNameProperty = "Default_Provisioning_Customer_Name";
        public const string UserNameProperty = "Default_Provisioning_User_Name";
        public const string StatusLabel = "Default_Provisioning_Status";
        /// <summary>
        /// DownloadFailed holds the text "true" or "false". "true" shows the Download button and
        /// hides the connection and progress labels, and "false" does the reverse. Any other value
        /// hides all three, because each visibility condition compares against one exact string.
        /// Page load always resets it to "false".
        /// </summary>
        public const string DownloadFailed = "Default_Provisioning_Download_Failed";
        public const string ProvisioningPropertiesFile = "Default_Provisioning_Properties";
        /// <summary>
        /// Post load starts the download by itself only when its condition group over Relogin and
        /// the customer name holds. Both download paths in the custom action write Relogin back to
        /// "false".
        /// </summary>
        public const string Relogin = "Default_Provisioning_Relogin";
        /// <summary>
        /// The URL properties are filled on page load, can be overwritten by a QR scan, are saved
        /// on a Download press, and are tested by DownloadProvisioning to choose which load path
        /// runs.
        /// </summary>
        public const string ProvisioningUrlProperty = "Default_Provisioning_Url";
        public const string MCSProvisioningUrlProperty = "Default_MCS_Provisioning_Url";
        public const string ProvisioningConnectionProperty = "Default_Provisioning_Connection";
        /// <summary>
        /// On every page load CoreVersion is filled from the plugin version and AppVersion from the
        /// app version. The labels bound to them only display these values.
        /// </summary>
        public const string CoreVersion = "Default_Provisioning_CoreVersion";
        public const string AppVersion = "Default_Provisioning_AppVersion";
                                       
        /// <summary>
        /// Filled on page load from platform configuration. When the tenant has data, it becomes
        /// the customer name, the customer name box is hidden, and post load skips reading the
        /// stored provisioning properties.
        /// </summary>
        public const string PlatformConfigurationTenant = "Default_Configured_Tenant";
        public const string PlatformConfigurationUserNameSource = "Default_Configured_Usersource";
        public const string PlatformConfigurationUserName = "Default_Configured_UserName";

        /// <summary>
        /// The process points at the page by the id "FluidAgentLogin", which must equal the PageId
        /// set in CreateFluidAgentLoginPage for this process to reach its only page.
        /// </summary>
        public ProvisioningConfig()
        {
            ProcessConfigId = ProvisioningProcessId;
            Pages = new List<DynamicPage>()
            {
                CreateFluidAgentLoginPage()
            };

            Processes = new List<DynamicProcess>()
            {
                new DynamicProcess()
                {
                    // The process reuses the configuration's id, so both are found under the same
                    // key.
                    ProcessId = ProvisioningProcessId,
                    DestinationPageId = "FluidAgentLogin"
                }
            };
        }

        private static DynamicPage CreateFluidAgentLoginPage()
        {
            // Next is hidden. The page moves on only through the handlers wired to the Download
            // button, the post-load check and the Configure menu.
            return new DynamicPage()
            {
                PageId = "FluidAgentLogin",
                HideNext = true,
                Title = "Provisioning",
                Controls = CreateControls(),
                MenuOptions = CreateMenuOptions(),
                Handlers = CreateHandlers()
            };
        }

        #region Layout

        /// <summary>
        /// Each control shows or edits the property named by its MetadataProperty. Its visibility
        /// depends on the tenant, the configured user name and DownloadFailed, all of which the
        /// handlers below write.
        /// </summary>
        private static List<DynamicControl> CreateControls()
        {
            return new List<DynamicControl>()
            {
                new DynamicTextControl()
                {
                    // The customer name can be typed only when no tenant comes from platform
                    // configuration. Otherwise a page-load handler copies the tenant into this
                    // property.
                    ControlName = "CustomerName",
                    MetadataProperty = CustomerNameProperty,
                    Labels = new List<DynamicControlLabel>()
                    {
                        new DynamicControlLabel()
                        {
                            LCID = "*",
                            LabelText = "Customer Name"
                        }
                    },
                    VisibilityCondition = new FieldHasDataCondition()
                    {
                        PropertyName = PlatformConfigurationTenant,
                        NotCondition = true
                    }
                },
                new DynamicTextControl()
                {
                    ControlName = "UserName",
                    MetadataProperty = UserNameProperty,
                    Labels = new List<DynamicControlLabel>()
                    {
                        new DynamicControlLabel()
                        {
                            LCID = "*",
                            LabelText = "Username"
                        }
                    },
                    VisibilityCondition = new ConditionGroup()
                    {
                        NotCondition = true,
                        Conditions = new List<ICondition>()
                        {
                            new FieldHasDataCondition()
                            {
                                // This group is negated here. The page-load handler uses the same
                                // two checks without negation to copy the configured user name
                                // into UserNameProperty, so the box is hidden exactly when that
                                // copy takes place.
                                PropertyName = PlatformConfigurationTenant
                            },
                            new FieldHasDataCondition()
                            {
                                PropertyName = PlatformConfigurationUserName
                            }
                        }
                    }
                },
                new DynamicLabelControl()
                {
                    ControlName = "AppVersion",
                    Center = true,
                    MetadataProperty = AppVersion,
                    Labels = new List<DynamicControlLabel>()
                    {
                        new DynamicControlLabel()
                        {
                            LCID = "*",
                            LabelText = "App Version"
                        }
                    },
                },
                new DynamicLabelControl()
                {
                    ControlName = "CoreVersion",
                    Center = true,
                    MetadataProperty = CoreVersion,
                    Labels = new List<DynamicControlLabel>()
                    {
                        new DynamicControlLabel()
                        {
                            LCID = "*",
                            LabelText = "Framework Version"
                        }
                    },
                },
                new DynamicLabelControl()
                {
                    ControlName = "Status",
                    Center = true,
                    MetadataProperty = StatusLabel
                },
                new DynamicLabelControl()
                {
                    ControlName = "Connection",
                    Center = true,
                    FontSize = 16,
                    MetadataProperty = ProvisioningConnectionProperty,
                    VisibilityCondition = new EqualityCondition()
                    {
                        PropertyName = DownloadFailed,
                        ComparisonValue = "false"
                    }
                },
                new DynamicLabelControl()
                {
                    ControlName = "ProgressBar",
                    Center = true,
                    MetadataProperty = "Default_Provisioning_Progress_Bar",
                    VisibilityCondition = new EqualityCondition()
                    {
                        PropertyName = DownloadFailed,
                        ComparisonValue = "false"
                    }
                },
                new DynamicButtonStripControl()
                {
                    ControlName = "ButtonStrip",
                    PanelLocation = PanelLocation.Bottom,
                    AlwaysShowText = true,
                    InnerControls = new List<IValueControl>()
                    {
                        new DynamicButtonControl(),
                        new DynamicButtonControl() // Download Button
                        {
                            ControlName = "LoginButton",
                            VectorGraphics = true,
                            VectorStyle = VectorFontStyle.Materialv2,
                            VectorText = "cloud_download",
                            Labels = new List<DynamicControlLabel>()
                            {
                                new DynamicControlLabel()
                                {
                                    // The button is visible only while DownloadFailed is "true"
                                    // and enabled only while the form is not errored. A press
                                    // turns on form error mode, evaluates control validity and
                                    // halts if the form is errored. Otherwise it saves the
                                    // customer name, user name and both URLs to the common
                                    // isolated storage file, then raises DownloadProvisioning.
                                    LCID = "*",
                                    LabelText = "Download"
                                }
                            },
                            VisibilityCondition = new EqualityCondition()
                            {
                                PropertyName = DownloadFailed,
                                ComparisonValue = "true"
                            },
                            EnabledCondition = new FormErroredCondition
                            {
                                NotCondition = true
                            }
                        },
                        new DynamicButtonControl()
                    }
                }
            };
        }

        /// <summary>
        /// This option id must match the MenuItemSelect identifier on the QR scan handler and on
        /// the branch after it. Those are the only two handlers wired to this menu.
        /// </summary>
        private static List<DynamicMenuOption> CreateMenuOptions()
        {
            return new List<DynamicMenuOption>()
            {
                new DynamicMenuOption()
                {
                    OptionId = "Default_Provisioning_Configure_Menu",
                    Labels = new List<DynamicControlLabel>()
                    {
                        new DynamicControlLabel()
                        {
                            LCID = "*",
                            LabelText = "Configure"
                        }
                    }
                }
            };
        }

        #endregion

        #region Logic

        /// <summary>
        /// Entries are grouped by trigger: back, page load, post load, timer, LoginButton press,
        /// the DownloadProvisioning custom action and menu select. Within a group, later entries
        /// read properties that earlier ones write. The device id branch reads the user name
        /// source, and the second custom-action branch reads DownloadFailed. Keep their relative
        /// order when editing.
        /// </summary>
        private static List<IDynamicFormActionHandler> CreateHandlers()
        {
            return new List<IDynamicFormActionHandler>()
            {
                new SpecifiedResultHandler()
                {
                    // This process has only one page, and back on it is answered with
                    // ExitApplication.
                    ActionInfo = new DynamicFormAction(ActionType.NavigateBack),
                    Result = HandlerResults.ExitApplication
                },
                new SetGeneratedPropertyHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PageLoad),
                    PropertyName = CoreVersion,
                    PropertyOperation = new DefaultValuePropertyGenerator()
                    {
                        ValueType = DefaultValueType.PluginVersion
                    }
                },
                new SetGeneratedPropertyHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PageLoad),
                    PropertyName = AppVersion,
                    PropertyOperation = new DefaultValuePropertyGenerator()
                    {
                        ValueType = DefaultValueType.AppVersion
                    }
                },
                new SetHardcodedPropertyHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PageLoad),
                    PropertyName = DownloadFailed,
                    Value = "false"
                },
                new SetGeneratedPropertyHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PageLoad),
                    PropertyName = PlatformConfigurationTenant,
                    PropertyOperation = new PlatformConfigurationGenerator()
                    {
                        ConfigurationValue = PlatformConfigurationValue.Tenant
                    }
                },
                new SetGeneratedPropertyHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PageLoad),
                    PropertyName = PlatformConfigurationUserNameSource,
                    PropertyOperation = new PlatformConfigurationGenerator()
                    {
                        ConfigurationValue = PlatformConfigurationValue.UserNameSource
                    }
                },
                new SetGeneratedPropertyHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PageLoad),
                    PropertyName = PlatformConfigurationUserName,
                    PropertyOperation = new PlatformConfigurationGenerator()
                    {
                        ConfigurationValue = PlatformConfigurationValue.UserName
                    }
                },
                new BranchConditionHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PageLoad),
                    Condition = new EqualityCondition 
                    { 
                        PropertyName = PlatformConfigurationUserNameSource, 
                        ComparisonValue = "deviceid" 
                    },
                    TrueHandler = new SetGeneratedPropertyHandler()
                    {
                        PropertyName = PlatformConfigurationUserName,
                        PropertyOperation = new DefaultValuePropertyGenerator()
                        {
                            ValueType = DefaultValueType.DeviceId
                        }
                    }
                },
                new BasicConditionHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PageLoad),
                    Condition = new FieldHasDataCondition()
                    {
                        PropertyName = PlatformConfigurationTenant
                    },
                    Handler = new SetGeneratedPropertyHandler()
                    {
                        PropertyName = CustomerNameProperty,
                        PropertyOperation = new BaggedPropertyGenerator()
                        {
                            PropertyName = PlatformConfigurationTenant
                        }
                    }
                },
                new BasicConditionHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PageLoad),
                    Condition = new ConditionGroup()
                    {
                        Conditions = new List<ICondition>()
                        {
                            new FieldHasDataCondition()
                            {
                                // Page-load copies run in this order. If the configured user name
                                // source equals "deviceid", the branch above has already replaced
                                // the configured user name with the device id. The customer name
                                // then takes the tenant when one exists. The user name takes the
                                // configured user name when this group of tenant and user name
                                // checks holds. These are the same checks that hide the matching
                                // text boxes.
                                PropertyName = PlatformConfigurationTenant,
                            },
                            new FieldHasDataCondition()
                            {
                                PropertyName = PlatformConfigurationUserName,
                            }
                        }
                    },
                    Handler = new SetGeneratedPropertyHandler()
                    {
                        PropertyName = UserNameProperty,
                        PropertyOperation = new BaggedPropertyGenerator()
                        {
                            PropertyName = PlatformConfigurationUserName
                        }
                    }
                },
                new BasicConditionHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PostLoad),
                    Condition = new FieldHasDataCondition()
                    {
                        PropertyName = PlatformConfigurationTenant,
                        NotCondition = true
                    },
                    Handler = new LoadIsolatedStoragePropertiesHandler
                    {
                        StorageFileName = ProvisioningPropertiesFile
                    }
                },
                new BranchAggregationConditionHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PostLoad),
                    Condition = new ConditionGroup()
                    {
                        Conditions = new List<ICondition>()
                        {
                            new FieldHasDataCondition()
                            {
                                // This entry is listed after the storage load, which runs only
                                // when no tenant is configured. The group checks three things:
                                // that Relogin has data, that Relogin is not "true", and that a
                                // customer name is present. When the group holds,
                                // DownloadProvisioning is raised at once. Otherwise DownloadFailed
                                // becomes "true", which swaps the progress labels for the Download
                                // button.
                                PropertyName = Relogin
                            },
                            new EqualityCondition()
                            {
                                PropertyName = Relogin,
                                ComparisonValue = "true",
                                NotCondition = true
                            },
                            new FieldHasDataCondition()
                            {
                                PropertyName = CustomerNameProperty
                            }
                        }
                    },
                    TrueHandlers = new List<IDynamicFormActionHandler>()
                    {
                        new GenerateCustomActionHandler()
                        {
                            // Raising the custom action here runs the same DownloadProvisioning
                            // entries as a Download press, but without the press's validation and
                            // save steps.
                            CustomActionName = "DownloadProvisioning"
                        }
                    },
                    FalseHandlers = new List<IDynamicFormActionHandler>()
                    {
                        new SetHardcodedPropertyHandler{
                            // This is the only post-load path that reveals the Download button.
                            // The URL setters listed next are bound to page load, even though they
                            // sit after the post-load entries. No entry in this file writes the
                            // progress bar property. The timer entry only raises a change
                            // notification for it, so the bound label rereads its value.
                            PropertyName = DownloadFailed,
                            Value = "true"
                        }
                    }
                },
                new SetProvisioningUrlHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PageLoad),
                    PropertyName = ProvisioningUrlProperty
                },
                new SetMCSProvisioningUrlHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.PageLoad),
                    PropertyName = MCSProvisioningUrlProperty
                },
                new NotifyPropertyChangeHandler
                {
                    ActionInfo = new DynamicFormTimerAction(2)
                    {
                        Identifier = "Update_Provisioning_Progress_Timer"
                    },
                    PropertyToNotify = "Default_Provisioning_Progress_Bar",
                    HideFromLogging = true
                },
                new EnableFormErrorModeHandler {
                    ActionInfo = new DynamicFormAction(ActionType.ButtonPress) {
                        Identifier = "LoginButton"
                    }
                },
                new EvaluateControlValidityHandler {
                    ActionInfo = new DynamicFormAction(ActionType.ButtonPress)
                    {
                        Identifier = "LoginButton"
                    }
                },
                new BasicConditionHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.ButtonPress)
                    {
                        Identifier = "LoginButton"
                    },
                    Condition = new FormErroredCondition(),
                    Handler = new SpecifiedResultHandler
                    {
                        Result = HandlerResults.Halt
                    }
                },
                new SaveIsolatedStoragePropertiesHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.ButtonPress)
                    {
                        Identifier = "LoginButton"
                    },
                    StorageFileName = ProvisioningPropertiesFile,
                    Properties = new List<string>()
                    {
                        CustomerNameProperty,
                        UserNameProperty,
                        ProvisioningUrlProperty,
                        MCSProvisioningUrlProperty
                    },
                    CommonFile = true
                },
                new GenerateCustomActionHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.ButtonPress)
                    {
                        Identifier = "LoginButton"
                    },
                    CustomActionName = "DownloadProvisioning"
                },
                new DismissKeyboardHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.Custom)
                    {
                        Identifier = "DownloadProvisioning"
                    }
                },
                new BranchAggregationConditionHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.Custom)
                    {
                        Identifier = "DownloadProvisioning"
                    },
                    Condition = new ConditionGroup()
                    {
                        Conditions = new List<ICondition>()
                        {
                            new FieldHasDataCondition()
                            {
                                // DownloadProvisioning first dismisses the keyboard, then this
                                // entry routes on the two URLs. When the group of a present
                                // provisioning URL and an absent MCS URL holds, it only sets
                                // DownloadFailed to "true". Otherwise it clears DownloadFailed and
                                // Relogin and runs the switch and load pair with UseLatest and
                                // ContinueOnError.
                                PropertyName = ProvisioningUrlProperty,
                            },
                            new FieldHasDataCondition()
                            {
                                PropertyName = MCSProvisioningUrlProperty,
                                NotCondition = true
                            }
                        }
                    },
                    TrueHandlers = new List<IDynamicFormActionHandler>()
                    {
                        new SetHardcodedPropertyHandler()
                        {
                            // The next entry tests DownloadFailed for "true", so this write sends
                            // the URL-only case into the default switch and load pair.
                            PropertyName = DownloadFailed,
                            Value = "true"
                        }
                    },
                    FalseHandlers = new List<IDynamicFormActionHandler>()
                    {
                        new SetHardcodedPropertyHandler()
                        {
                            // DownloadFailed is cleared first so the visibility conditions select
                            // the connection and progress labels rather than the Download button.
                            // ContinueOnError is set only on this path.
                            PropertyName = DownloadFailed,
                            Value = "false"
                        },
                        new SetHardcodedPropertyHandler{
                            PropertyName = Relogin,
                            Value = "false"
                        },
                        new SwitchProvisioningAppManagerHandler()
                        {
                            UseLatest = true
                        },
                        new LoadInitialProvisioningHandler()
                        {
                            ContinueOnError = true
                        }
                    }
                },
                new BranchAggregationConditionHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.Custom)
                    {
                        Identifier = "DownloadProvisioning"
                    },
                    Condition = new EqualityCondition()
                    {
                        PropertyName = DownloadFailed,
                        ComparisonValue = "true"
                    },
                    TrueHandlers = new List<IDynamicFormActionHandler>()
                    {
                        new SetHardcodedPropertyHandler{
                            // The entry above writes DownloadFailed on both of its branches. This
                            // test therefore matches after its true branch, unless a handler in
                            // its false branch sets "true" again. Here the switch and load
                            // handlers run with their default settings. StartApplication is listed
                            // after both entries.
                            PropertyName = DownloadFailed,
                            Value = "false"
                        },
                        new SetHardcodedPropertyHandler{
                            PropertyName = Relogin,
                            Value = "false"
                        },
                        new SwitchProvisioningAppManagerHandler(),
                        new LoadInitialProvisioningHandler()
                    }
                },
                new StartApplicationHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.Custom)
                    {
                        Identifier = "DownloadProvisioning"
                    }
                },
                new ScanQRActionPopulatePropertiesHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect)
                    {
                        Identifier = "Default_Provisioning_Configure_Menu",
                    },
                    Properties = new List<Tuple<string, string>>
                    {
                        new Tuple<string, string>("CompanyName", "Default_Provisioning_Customer_Name"),
                        new Tuple<string, string>("UserName", "Default_Provisioning_User_Name"),
                        new Tuple<string, string>("FluidAgentURL", ProvisioningUrlProperty),
                        new Tuple<string, string>("MCSAgentURL", MCSProvisioningUrlProperty)
                    },
                    SpecialProperties = new List<Tuple<string, QRPropertyType>>
                    {
                        new Tuple<string, QRPropertyType>("FluidAgentURL", QRPropertyType.ProvisioningUrl),
                        new Tuple<string, QRPropertyType>("MCSAgentURL", QRPropertyType.MCSProvisioningUrl)
                    }
                },
                new BranchAggregationConditionHandler()
                {
                    ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect)
                    {
                        Identifier = "Default_Provisioning_Configure_Menu",
                    },
                    Condition = new ConditionGroup
                    {
                        Conditions = new List<ICondition>
                        {
                            new FieldHasDataCondition
                            {
                                // The Configure menu first scans a QR code. The scan maps its
                                // CompanyName, UserName, FluidAgentURL and MCSAgentURL fields onto
                                // the page properties, and the two URL fields are given their QR
                                // property types. If both names then have data, this entry replays
                                // a LoginButton press.
                                PropertyName = CustomerNameProperty
                            },
                            new FieldHasDataCondition
                            {
                                PropertyName = UserNameProperty
                            }
                        }
                    },
                    TrueHandlers = new List<IDynamicFormActionHandler>
                    {
                        new TranslateActionHandler
                        {
                            // Because this replays the press identifier, any change to the
                            // LoginButton entries also changes what a complete scan does,
                            // including validation, saving and the download.
                            Identifier = "LoginButton",
                            ActionType = ActionType.ButtonPress
                        }
                    }
                }
            };
        }
        #endregion
    }
}
