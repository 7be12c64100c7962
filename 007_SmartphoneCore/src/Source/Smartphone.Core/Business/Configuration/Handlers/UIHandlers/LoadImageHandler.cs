/*
 * Fetches an image through ImageHelpers and, when FetchOnce is set, skips the fetch if a sidecar
 * file shows the same URL was already fetched. After fetching, it runs the success handlers in
 * turn and stores the image bytes as Base64 in the context bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Helpers;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
	public class LoadImageHandler : SharedActionHandler
	{
		public DynamicImageControl ImageConfig { get; set; }
		public List<IDynamicFormActionHandler> SuccessHandlers { get; set; }
		public bool FetchOnce { get; set; }
		public string ResultProperty { get; set; }

		protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
		{
			// If Fetch Once is set to true check the file
			if (FetchOnce && !string.IsNullOrEmpty(ImageConfig.FileName))
			{
				IStorageProvider storageProvider = ServiceRegistry.RequestService<IStorageProvider>();
				// The sidecar file sits beside the image under its unique name with ".url"
				// appended. Its contents are compared case-insensitively with the URL about to be
				// fetched.
				string urlFilename = ImageConfig.FileName.GetUniqueFileName(false) + ".url";
				// ImageHelpers saves the URL it fetched, on the server's base URL where the image uses it
				string url = ImageConfig.UseDefaultBaseUrl ? ServiceRegistry.RequestService<IServerApi>().BaseUrl + ImageConfig.Url : ImageConfig.Url;
				if (storageProvider != null && storageProvider.FileExists(urlFilename, false) && string.Compare(storageProvider.ReadFile(urlFilename), url, true) == 0)
				{
					// A cache hit returns true without running the success handlers or writing
					// ResultProperty.
					return true;
				}
			}

			byte[] data = await ImageHelpers.GetImage(ImageConfig);
			if (data != null && SuccessHandlers != null && SuccessHandlers.Any())
			{
				foreach (IDynamicFormActionHandler handler in this.SuccessHandlers)
				{
					handler.SetProfilerRun(ProfilerRun);
					// Handlers run in order. The first one that does not return Continue makes
					// this method return false, and ResultProperty is then left unwritten.
					var result = await handler.CallHandler(new DynamicFormAction(ActionType.Custom), context);
					if (result.Result != HandlerResults.Continue)
						return false;
				}
			}

			if (data != null && !string.IsNullOrEmpty(ResultProperty))
				context.UpdateBag(this.UpdateSource, ResultProperty, Convert.ToBase64String(data));

			return true;
		}
	}
}
