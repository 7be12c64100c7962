/*
 * Turns a VIEW intent's URL into app parameters and routes them to the app configuration manager.
 * It uses only the URI's host part, parsed as "key=value" pairs joined by '&'. When no application
 * is loaded, an "apptype" of "provisioning" triggers auto-provisioning with user and company. Any
 * other apptype value loads that application in the background and then forwards the parameters.
 * When an application is already loaded, the parameters are forwarded only if "apptype" matches
 * its name. Forwarding means sending the dynamic form view model a LaunchAppFromUrl action keyed
 * by "actionid".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Framework;
using Smartphone.App.Android.UI.Activities;

namespace Smartphone.App.Android.Business.Tasks
{
    public class LaunchAppFromUrlTask : IDispatchTask
    {
        public LaunchAppFromUrlTask()
        {
        }

        public bool IsLongRunning => true;

        public void StartDispatch(Activity context)
        {
        }

        public void CancelDispatch(Activity context, bool cancelTask)
        {
        }

        public void EnableDispatch(Activity context)
        {
        }

        /// <summary>
        /// Accepts only a VIEW action that carries a data URI; Handle then reads the parameters
        /// from that URI's host.
        /// </summary>
        public bool CanHandle(Intent intent)
        {
            return intent.Action == "android.intent.action.VIEW" && intent.Data != null;
        }

        public bool Handle(Intent intent, Activity a)
        {
            // The parameters live in the host part of the URI, not in its query string.
            var host = intent.Data?.Host;

            if (string.IsNullOrEmpty(host))
            {
                return true;
            }

            // Example: host "apptype=Sales&actionid=7" gives ("apptype","Sales") and
            // ("actionid","7"). A piece without '=' is dropped, and so is a piece like "a=b=c"
            // that splits into three parts.
            var parameters = host.Split('&')
                .Where(p => p.Contains("="))
                .Select(p => p.Split('='))
                .Where(s => s.Length == 2)
                .Select(sp => new Tuple<string, string>(sp[0], sp[1])).ToList();

            // Only the first "apptype" pair is used, matched ignoring case; it may be null.
            var appType = parameters.FirstOrDefault(p => string.Equals(p.Item1, "apptype", StringComparison.CurrentCultureIgnoreCase));


            var cm = ServiceRegistry.RequestService<IConfigurationManager>();
            // With no configuration manager, control falls to the else branch, where the
            // null-conditional check does nothing.
            if (cm != null && cm.CurrentApplication == null)
            {
                var ma = a as MainActivity;
                if (!string.IsNullOrEmpty(appType?.Item2))
                {
                    // Provisioning runs only when both "user" and "company" are present; otherwise
                    // the URL is ignored.
                    if (appType.Item2.Equals("provisioning", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var user = parameters.FirstOrDefault(p => p.Item1.ToLower() == "user");
                        var company = parameters.FirstOrDefault(p => p.Item1.ToLower() == "company");
                        if (user != null && company != null)
                        {
                            cm.AutoProvision(user.Item2, company.Item2);
                        }
                    }
                    else
                    {
                        // The loading indicator is turned on before the background load and turned
                        // off on both success and failure. NotifyURLOpen then runs on the
                        // thread-pool thread, after FindAndStartApplication completes.
                        ma?.LoadingApplication(this, new LoadingEventArgs() { IsLoading = true });
                        Task.Run(async () =>
                        {
                            try
                            {
                                await cm.FindAndStartApplication(appType.Item2);
                                ma?.LoadingApplication(this, new LoadingEventArgs() { IsLoading = false });
                                NotifyURLOpen(parameters);
                            }
                            catch (Exception ex)
                            {
                                ma?.LoadingApplication(this, new LoadingEventArgs() { IsLoading = false });
                                System.Diagnostics.Debug.WriteLine(ex);
                            }
                        });
                    }
                }
            }
            else if (appType != null)
            {
                // The parameters are forwarded only when the URL targets the application already
                // running, compared by name ignoring case.
                if (cm?.CurrentApplication != null && string.Equals(appType.Item2, cm.CurrentApplication.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    NotifyURLOpen(parameters);
                }
            }

            // True is returned only for an intent with an empty host.
            return false;
        }

        /// <summary>
        /// Does nothing unless a view model is registered and an "actionid" key is present. Every
        /// pair, including apptype and actionid, is copied into the action's Data with its key as
        /// written in the URL.
        /// </summary>
        private void NotifyURLOpen(List<Tuple<string, string>> parameters)
        {
            var viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            if (viewModel != null)
            {
                var actionId = parameters.FirstOrDefault(p => p.Item1.ToLower() == "actionid");
                if (actionId != null)
                {
                    JObject parametersObject = new JObject();
                    foreach (var item in parameters)
                    {
                        // JObject.Add throws if the same key appears twice in the URL.
                        parametersObject.Add(item.Item1, JToken.FromObject(item.Item2));
                    }

                    viewModel.ProcessEvent(new DynamicFormAction(ActionType.LaunchAppFromUrl)
                    {
                        Identifier = actionId.Item2,
                        Data = parametersObject
                    });
                }
            }
        }
    }
}
