/*
 * Gets the bytes of an image control from a chain of sources. A base64 value in the property bag
 * takes priority, then a stored static image. Otherwise a URL is taken from the bag, the server
 * base URL or the config. That URL is downloaded through the server API or a conditional HTTP GET,
 * and the result is saved under the file name. When no new bytes arrive, the stored copy is
 * returned instead, and any exception yields null.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Device.Helpers
{
	public static class ImageHelpers
	{
        public static async Task<byte[]> GetImage(this IImageControl config)
		{
			try
			{
			    IStorageProvider isp = ServiceRegistry.RequestService<IStorageProvider>();
				string imageUrl = null;
				byte[] imageData;
			    IDynamicFormViewModelShared shared = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();

				string fileName = config.FileName;

			    // A generated name replaces config.FileName only when the generator returns a
			    // non-null value.
			    if (config.FileNameGenerator != null)
			    {
			        object generatedFileName = EvaluationContext.Default().GetValue(config.FileNameGenerator);
			        if (generatedFileName != null)
			            fileName = generatedFileName.ToString();
			    }

			    // When PropertyBagPropertyName is set, the bag is the only source: a missing bag
			    // or value returns null without trying storage or the network.
			    if (!String.IsNullOrEmpty(config.PropertyBagPropertyName))
			    {
			        if (shared != null && shared.PropertyBag != null)
			        {
			            object propertyValue = shared.PropertyBag[config.PropertyBagPropertyName];
			            if (propertyValue != null)
			            {
			                // Text that is not valid base64 throws, and the catch below turns that
			                // into null.
			                return Convert.FromBase64String(propertyValue.ToString());
			            }
			        }
			        return null;
			    }

			    // A static image found in storage is returned at once; a miss falls through to the
			    // download path.
			    if (config.UseStaticImage && !String.IsNullOrEmpty(IsolatedStorageHelpers.GetUniqueFileName(fileName)) && isp != null)
			    {
			        imageData = isp.LoadImage(IsolatedStorageHelpers.GetUniqueFileName(fileName));

			        if (imageData != null)
			        {
			            return imageData;
			        }
			    }


			    // The URL comes from a named bag property when UrlPropertyName is set, otherwise
			    // from config.Url, prefixed with the server API's BaseUrl when UseDefaultBaseUrl
			    // is true.
			    if (String.IsNullOrEmpty(config.UrlPropertyName))
			    {
			        if (config.UseDefaultBaseUrl)
			        {
			            IServerApi serverApi = ServiceRegistry.RequestService<IServerApi>();
			            imageUrl = serverApi.BaseUrl + config.Url;
			        }
			        else
			        {
			            imageUrl = config.Url;
			        }
			    }
			    else
			    {
			        if (shared != null)
			            imageUrl = shared.PropertyBag[config.UrlPropertyName].ToString();
			    }

				if (!String.IsNullOrEmpty(imageUrl))
				{
                    string settingName = config.SettingName;

                    // The setting name comes from its generator the same way as the file name, and
                    // it keys both the server lookup and the last-modified tracking.
                    if (config.SettingNameGenerator != null)
                    {
                        object generatedName = EvaluationContext.Default().GetValue(config.SettingNameGenerator);
                        if (generatedName != null)
                            settingName = generatedName.ToString();
                    }


                    if (config.UseServerApi)
                    {
                        imageData = await ServiceRegistry.RequestService<IServerApi>().GetSettingImage(settingName, imageUrl);
                    }
                    else
                    {
                        var lmt = ServiceRegistry.RequireService<ILastModifiedTracker>();
                        var httpClient = new HttpClient();

                        if (!string.IsNullOrEmpty(settingName))
                        {
                            // Sends If-Modified-Since from the timestamp saved for this setting,
                            // so an unchanged image can come back as 304.
                            var modified = lmt.GetLastModified("setting_" + settingName);
                            httpClient.DefaultRequestHeaders.IfModifiedSince = modified == null ? (DateTimeOffset?)null : modified.Value;
                        }
                        // Adds a fixed User-Agent header to the request.
                        httpClient.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "Mozilla/5.0 (Windows NT 6.2; WOW64; rv:19.0) Gecko/20100101 Firefox/19.0");
                        var result = await httpClient.GetAsync(new Uri(imageUrl, UriKind.Absolute));
                        // A 304 NotModified is not a failure; its body is read, and when it is
                        // empty the stored copy is used further down.
                        if (!result.IsSuccessStatusCode && result.StatusCode != System.Net.HttpStatusCode.NotModified)
                        {
                            var logger = ServiceRegistry.RequestService<ILoggingHandler>();
                            logger?.LogMessage(LoggingLevel.Information, "Image was not retrieved. Url: " + imageUrl + ", StatusCode:" + result.StatusCode, null);
                            return null;
                        }
                        imageData = await result.Content.ReadAsByteArrayAsync();
                        // The Last-Modified value is only recorded when bytes actually arrived, so
                        // the previous timestamp survives a 304.
                        if (imageData != null && imageData.Length > 0 && !string.IsNullOrEmpty(settingName))
                        {
                            lmt.SaveLastModified("setting_" + settingName, result.Content.Headers.LastModified);
                        }
                    }


				    // Fresh bytes are saved under the unique file name, with the source URL
				    // written beside them in a .url file.
				    if (isp != null && imageData != null && imageData.Length > 0)
				    {
				        if (!String.IsNullOrEmpty(fileName))
				        {
				            isp.SaveImage(IsolatedStorageHelpers.GetUniqueFileName(fileName), imageData);
				            isp.SaveFile(IsolatedStorageHelpers.GetUniqueFileName(fileName) + ".url", imageUrl);
				        }
				    }
                    else if (!String.IsNullOrEmpty(fileName))
                        imageData = isp != null ? isp.LoadImage(IsolatedStorageHelpers.GetUniqueFileName(fileName)) : null;
				}
				else
				{
					// With no URL, the image is loaded by the raw fileName rather than by
					// GetUniqueFileName as on the other paths.
					if (!String.IsNullOrEmpty(fileName))
						imageData = isp != null ? isp.LoadImage(fileName) : null;
					else
						imageData = null;
				}

				return imageData;
			}
			catch (Exception )
			{
				return null;
			}
		}
	}
}
