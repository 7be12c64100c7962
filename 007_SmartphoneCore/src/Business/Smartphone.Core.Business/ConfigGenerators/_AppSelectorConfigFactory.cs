/*
 * Builds the device's app selector form configuration in code and then fills it with one launch
 * button per application. Create returns a single-process, single-page configuration whose page
 * holds only a clear-configuration menu entry and its handlers. ModifyForAppImages must then be
 * given that configuration and the application list. It appends buttons and press handlers to the
 * first page, using one of two layouts. When every application carries an image in its global
 * configuration JSON, buttons go into image strips of three. Otherwise each application gets a
 * plain text button added straight to the page.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers;
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.ConfigGenerators
{
    public static class AppSelectorConfigFactory
    {
        /// <summary>
        /// The process, the page and the handlers are linked only by matching strings, so renaming
        /// any id here means changing every place that uses it.
        /// </summary>
        public static ConfigFile Create()
        {
            return new ConfigFile
            {
                ProcessConfig = new DynamicProcessConfig
                {
                    InitialForm = true,
                    ProcessConfigId = GeneratedProcesses.AppSelectorProcessId,
                    Processes = new List<DynamicProcess>()
                    {
                        new DynamicProcess()
                        {
                            // The process id reuses the process config id, and DestinationPageId
                            // must equal the PageId of the page below, or the process has no page
                            // to open.
                            ProcessId = GeneratedProcesses.AppSelectorProcessId,
                            DestinationPageId = "Default_App_Selector_Selection_Page"
                        }
                    },
                    Pages = new List<DynamicPage>()
                    {
                        new DynamicPage()
                        {
                            // The page's handlers cover three events: picking the
                            // clear-configuration menu item, navigating back (which returns
                            // ExitApplication) and a change to the provisioning application set
                            // (which reloads provisioning).
                            HideNext = true,
                            PageId = "Default_App_Selector_Selection_Page",
                            Title = "Select Application",
                            MenuOptions = GetAppSelectorMenuOptions(),
                            Handlers = new List<Configuration.Handlers.IDynamicFormActionHandler>()
                            {
                                new DynamicFormMessageOptionHandler()
                                {
                                    // The message handler and the ClearAllProvisioningHandler
                                    // below both react to the same menu identifier, which also
                                    // matches the OptionId built in GetAppSelectorMenuOptions. The
                                    // confirmation message handler is listed first.
                                    ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect)
                                    {
                                        Identifier = "Default_App_Selector_Purge_Config"
                                    },
                                    Messages = new List<Configuration.Controls.DynamicControlMessage>()
                                    {
                                        new Configuration.Controls.DynamicControlMessage()
                                        {
                                            LCID = "*",
                                            Caption = "Confirm Clear",
                                            Message = "Are you sure you want to clear all configuration from your device? Configuration will need to be downloaded again before continuing"
                                        }
                                    }
                                },
                                new ClearAllProvisioningHandler()
                                {
                                    ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect)
                                    {
                                        Identifier = "Default_App_Selector_Purge_Config"
                                    },
                                },
                                new SpecifiedResultHandler()
                                {
                                    ActionInfo = new DynamicFormAction(ActionType.NavigateBack),
                                    Result = Configuration.Handlers.HandlerResults.ExitApplication
                                },
                                new ReloadProvisioningHandler()
                                {
                                    ActionInfo = new DynamicFormAction(ActionType.ProvisioningApplicationSetChanged),
                                }
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Builds the page's menu. It holds the clear option or nothing, so the result can be an
        /// empty list.
        /// </summary>
        private static List<DynamicMenuOption> GetAppSelectorMenuOptions()
        {
            var configManager = ServiceRegistry.RequestService<Configuration.IConfigurationManager>();
            var options = new List<DynamicMenuOption>();
            // If no configuration manager is registered, the clear option is offered by default.
            var canClear = configManager?.ConfigurationUpdateProvider.CanClearConfig ?? true;

            if (canClear)
            {
                options.Add(new DynamicMenuOption()
                {
                    OptionId = "Default_App_Selector_Purge_Config",
                    Labels = new List<DynamicControlLabel>()
                    {
                        new DynamicControlLabel()
                        {
                            LCID = "*",
                            LabelText = "Clear Configuration"
                        }
                    }
                });
            }

            return options;
        }

        /// <summary>
        /// Pairs an application with the RawImage token taken from its global configuration, or
        /// with null when there is none.
        /// </summary>
        private class AppWrapper
        {
            public DataApplication App { get; set; }
            public JToken Image { get; set; }
        }

        /// <summary>
        /// Mutates and returns the same config instance. All controls and handlers go onto
        /// Pages[0], so the app selector page must be first.
        /// </summary>
        public static ConfigFile ModifyForAppImages(ConfigFile config, IEnumerable<DataApplication> apps)
        {
            // Select is lazy, so the JSON is parsed again and new wrappers are built each time
            // apps2 is enumerated, once by All and once by the foreach.
            var apps2 = apps.Select(a =>
            {
                if (a.GlobalConfiguration != null)
                {
                    // JObject.Parse throws on text that is not a JSON object, so one bad
                    // GlobalConfiguration stops the whole method.
                    JObject obj = JObject.Parse(a.GlobalConfiguration);
                    // SelectToken returns null when the RawImage property is absent, which sends
                    // every app to the plain-button layout.
                    var image = obj.SelectToken("$.RawImage");
                    return new AppWrapper() { App = a, Image = image };
                }
                return new AppWrapper() { App = a, Image = null };
            });
            // The layout is all or nothing: a single app without an image switches every app to
            // plain buttons. All is true on an empty list, but the loop then adds nothing.
            bool hasImages = apps2.All(a => a.Image != null);
            if (hasImages)
            {
                int ctr = 0;
                DynamicButtonStripControl control = null;
                foreach(var app in apps2)
                {
                    // A new strip starts at every third app. For 7 apps, strips ButtonStrip_0,
                    // ButtonStrip_3 and ButtonStrip_6 are created, holding 3, 3 and 1 buttons.
                    if(ctr == 0 || ctr % 3 == 0)
                    {
                        control = new DynamicButtonStripControl()
                        {
                            ControlName = string.Format("Default_App_Selector_ButtonStrip_{0}", ctr),
                            AlwaysShowText = true,
                            TextBelow = true,
                            InnerControls = new List<Configuration.Controls.IValueControl>()
                        };
                        // The strip is put on the page as soon as it is created and is then filled
                        // in place.
                        config.ProcessConfig.Pages[0].Controls.Add(control);
                    }
                    if(control != null)
                    {
                        // The button id embeds the application id. It must match the Identifier of
                        // both handlers below, or pressing the button does nothing.
                        string buttonId = string.Format("Default_App_Selector_Button_{0}", app.App.Id);
                        control.InnerControls.Add(new DynamicButtonControl()
                        {
                            ControlName = buttonId,
                            RawImage = app.Image?.ToString(),
                            Labels = new List<DynamicControlLabel>()
                            {
                                new DynamicControlLabel()
                                {
                                    LCID = "*",
                                    LabelText = app.App.Description
                                }
                            }
                        });

                        // Each press first writes this app's id into the shared property, and the
                        // RunApplicationHandler added next reads that same property name. Both
                        // handlers must keep the same PropertyName.
                        config.ProcessConfig.Pages[0].Handlers.Add(new SetHardcodedPropertyHandler()
                        {
                            ActionInfo = new DynamicFormAction(ActionType.ButtonPress)
                            {
                                Identifier = buttonId,
                            },
                            PropertyName = "Default_App_Selector_App_Id",
                            Value = app.App.Id.ToString()
                        });
                        config.ProcessConfig.Pages[0].Handlers.Add(new RunApplicationHandler()
                        {
                            ActionInfo = new DynamicFormAction(ActionType.ButtonPress)
                            {
                                Identifier = buttonId,
                            },
                            PropertyName = "Default_App_Selector_App_Id"
                        });
                    }
                    ctr++;
                }
                if(control != null)
                {
                    // Only the last strip can be short, so it is padded with empty buttons to
                    // three. In the 7-app example, two blanks are added after the single real
                    // button.
                    while(control.InnerControls.Count < 3)
                    {
                        control.InnerControls.Add(new DynamicButtonControl());
                    }
                }
            }
            else
            {
                // This branch walks the original apps rather than the wrappers. It adds unframed
                // text buttons, with the same two handlers per button.
                foreach (var app in apps)
                {
                    string buttonId = string.Format("Default_App_Selector_Button_{0}", app.Id);
                    config.ProcessConfig.Pages[0].Controls.Add(new DynamicButtonControl()
                    {
                        ControlName = buttonId,
                        Labels = new List<DynamicControlLabel>()
                        {
                            new DynamicControlLabel()
                            {
                                LCID = "*",
                                LabelText = app.Description
                            }
                        }
                    });
                    config.ProcessConfig.Pages[0].Handlers.Add(new SetHardcodedPropertyHandler()
                    {
                        ActionInfo = new DynamicFormAction(ActionType.ButtonPress)
                        {
                            Identifier = buttonId,
                        },
                        PropertyName = "Default_App_Selector_App_Id",
                        Value = app.Id.ToString()
                    });
                    config.ProcessConfig.Pages[0].Handlers.Add(new RunApplicationHandler()
                    {
                        ActionInfo = new DynamicFormAction(ActionType.ButtonPress)
                        {
                            Identifier = buttonId,
                        },
                        PropertyName = "Default_App_Selector_App_Id"
                    });
                }
            }            
            return config;
        }
    }
}
