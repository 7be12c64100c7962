using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL;
using Smartphone.Core.Tests.Forms;
using Xunit;

namespace Smartphone.Core.Tests.Messaging
{
    [Collection("ServiceRegistry")]
    public class WebServiceGetObjectTests
    {
        [Fact]
        public async Task AFilterParameterWhosePropertyIsNotSetStillFetchesTheObject()
        {
            var response = new RestResponseReadAsStream<JObject>();
            await response.SetResponse(new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent("{\"Item\":\"Bolts\",\"Id\":1}", Encoding.UTF8, "application/json")
            }, new RestRequest("api/orders", HttpMethod.Get));
            ServiceRegistry.RegisterService(Fake<IServerApi>.With(("GetObject", Task.FromResult<IRestResponse<JObject>>(response))));
            var process = ProcessLogicTests.NewProcess("Orders");
            try
            {
                var fetch = new WebServiceGetObjectHandler { Url = "api/orders", DestinationProperty = "Fetched" };
                fetch.FilterParameters.Add(Tuple.Create("Site", (string)null, "Site"));

                await fetch.CallHandler(new DynamicFormAction(ActionType.ButtonPress), EvaluationContext.Create(process));

                Assert.Equal("Bolts", ((JObject)process.PropertyBag["Fetched"])?.Value<string>("Item"));
            }
            finally
            {
                ServiceRegistry.RemoveService<IServerApi>();
            }
        }
    }
}
