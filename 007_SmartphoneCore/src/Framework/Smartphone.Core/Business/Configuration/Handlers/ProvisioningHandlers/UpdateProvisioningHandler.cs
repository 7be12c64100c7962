/*
 * Requests provisioning changes made since the newest app modification date, then compares the app
 * list before and after provisioning to decide which provisioning action, if any, to raise on the
 * current process. BeforeProvisioning snapshots the apps into _existingApps, and AfterProvisioning
 * depends on that snapshot, so they must run in that order. The strongest outcome wins: removal of
 * the current app, then a change to it, then any other change to the set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
	/// <summary>
	/// Requests the provisioning changes made since the last modified application and raises an action when the application set has changed.
	/// </summary>
	public class UpdateProvisioningHandler : DownloadProvisioningHandler
	{
		List<DataApplication> _existingApps;

		public override RestRequest GetApplicationRequest()
		{
			var configurationDatabase = ServiceRegistry.RequireService<IConfigurationDatabase>();
			IAppProvisioningManager appProvisioningManager = ServiceRegistry.RequireService<IAppProvisioningManager>();
			DateTimeOffset lastModifiedDate = configurationDatabase.GetLastModifiedApp();

			// The last modified date is formatted into the {0} placeholder of the configured
			// update URL.
			string requestUrl = string.Format(appProvisioningManager.UpdateProvisioningUrl, lastModifiedDate);

			return new RestRequest(requestUrl, HttpMethod.Get, RestClient.MediaType(RestRequestMediaType.Json));

		}

		public override void BeforeProvisioning(EvaluationContext context)
		{
			base.BeforeProvisioning (context);
			IConfigurationDatabase configurationDatabase = ServiceRegistry.RequireService<IConfigurationDatabase>();
			_existingApps = configurationDatabase.GetLightApps().ToList();
		}

		public override async void AfterProvisioning(EvaluationContext context)
		{
			base.AfterProvisioning (context);
		
			// Get current app
			int currentAppId = -1;

			// Stays null when nothing changed, and in that case no event is raised.
			ActionType? action = null;

            IConfigurationManager configManager = ServiceRegistry.RequireService<IConfigurationManager>();
			if(configManager.CurrentApplication != null)
			{
				currentAppId = configManager.CurrentApplication.Id;
			}

			// Get the new apps installed by provisioning
            List<DataApplication> newApps = ServiceRegistry.RequireService<IConfigurationDatabase>().GetLightApps().ToList();

			// Determine if there are new apps now
            if ((from appSet in newApps
                    join existing in _existingApps on appSet.Id equals existing.Id into existingSets
                    from existingSet in existingSets.DefaultIfEmpty()
                    select new
                    {
                        Current = appSet,
                        Existing = existingSet
                    }).ToList().Any(c => c.Existing == null))
			{
				// Any app id with no match in the snapshot means a new app was installed.
				action = ActionType.ProvisioningApplicationSetChanged;
			}

			// Check for application changes and compare changes
			foreach(var appSets in from existing in _existingApps join current in newApps on existing.Id equals current.Id select new {Existing = existing, Current = current})
			{
				// Example: snapshot {1 at t5, 2 at t5}, now {1 at t6, 3}, current app 1. App 3
				// gives SetChanged. App 1's newer timestamp gives CurrentApplicationChanged and
				// ends this loop. App 2's removal keeps that value because app 2 is not current.
				if(appSets.Current.Timestamp > appSets.Existing.Timestamp)
				{
                    // Install
					configManager.UpdateApp(currentAppId);

					// See if actual current application has changed
					if(appSets.Current.Id == currentAppId)
					{
						action = ActionType.ProvisioningCurrentApplicationChanged;
						// Breaking here skips any later apps in this loop, including their
						// UpdateApp calls.
						break;
					}
                    action = ActionType.ProvisioningApplicationSetChanged;
				}
			}

			// Determine if there are application deletions
            foreach (var app in (from existingSet in _existingApps
                                 join current in newApps on existingSet.Id equals current.Id into currentSets
                                 from currentSet in currentSets.DefaultIfEmpty()
                                 select new { Existing = existingSet, Current = currentSet }).ToList().Where(c => c.Current == null))
			{
				if(app.Existing.Id == currentAppId)
				{
					action = ActionType.ProvisioningCurrentApplicationRemoved;
					break;
				}
                // The removal of another app does not downgrade a change already found in the
                // current app.
                if (action != ActionType.ProvisioningCurrentApplicationChanged)
                {
                    action = ActionType.ProvisioningApplicationSetChanged;
                }
			}

            if (action.HasValue)
			{
				await context.CurrentProcess.ProcessEvent(new DynamicFormAction(action.Value));
            }
		}
	}
}
