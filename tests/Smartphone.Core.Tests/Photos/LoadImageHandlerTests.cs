using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using Smartphone.Core.Tests.Messaging;
using Xunit;

namespace Smartphone.Core.Tests.Photos
{
    /// <summary>An image loaded by LoadImageHandler: what its result property holds, and when a kept image is fetched again.</summary>
    [Collection("ServiceRegistry")]
    public class LoadImageHandlerTests
    {
        [Fact]
        public async Task TheResultIsTheImageInBase64AndFetchOnceKeepsAnImageFetchedFromTheSameUrl()
        {
            var png = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' };
            // the storage keeps receipt.png, fetched from the server's images/receipt.png
            ServiceRegistry.RegisterService(Fake<IStorageProvider>.With(("FileExists", true), ("ReadFile", "http://127.0.0.1:9/images/receipt.png")));
            ServiceRegistry.RegisterService(Fake<IServerApi>.With(("BaseUrl", "http://127.0.0.1:9/"), ("GetSettingImage", Task.FromResult(png))));
            ServiceRegistry.RegisterService(Fake<IConfigurationManager>.With());
            try
            {
                var handler = new LoadImageHandler
                {
                    ImageConfig = new DynamicImageControl { UseDefaultBaseUrl = true, UseServerApi = true, Url = "images/receipt.png", FileName = "receipt.png" },
                    ResultProperty = "Receipt"
                };
                var bag = new PropertyBag();
                await handler.CallHandler(new DynamicFormAction(ActionType.Custom), EvaluationContext.FromBag(bag));
                Assert.Equal(Convert.ToBase64String(png), bag["Receipt"]);

                handler.FetchOnce = true;
                var again = new PropertyBag();
                await handler.CallHandler(new DynamicFormAction(ActionType.Custom), EvaluationContext.FromBag(again));
                Assert.Null(again["Receipt"]);
            }
            finally
            {
                ServiceRegistry.RemoveService<IStorageProvider>();
                ServiceRegistry.RemoveService<IServerApi>();
                ServiceRegistry.RemoveService<IConfigurationManager>();
            }
        }
    }
}
