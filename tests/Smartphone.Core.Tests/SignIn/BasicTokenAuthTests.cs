using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL;
using Smartphone.Core.Tests.Messaging;
using Smartphone.Core.Tests.Forms;
using Xunit;

namespace Smartphone.Core.Tests.SignIn
{
    [Collection("ServiceRegistry")]
    public class BasicTokenAuthTests
    {
        [Fact]
        public async Task ALogonTakesTheTokenFromTheBodyAndItsSaveHandlersTheBodysOtherValues()
        {
            var response = new RestResponseReadAsString();
            await response.SetResponse(new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent("{\"token\":\"t-17\",\"DisplayName\":\"Carol\"}", Encoding.UTF8, "application/json")
            }, new RestRequest("api/logon", HttpMethod.Post));
            ServiceRegistry.RegisterService(Fake<IRestClientFactory>.With(("Create", Fake<IRestClient>.With(("ExecuteAsync", Task.FromResult<IRestResponse>(response))))));
            ServiceRegistry.RegisterService(new TaskManager());
            var process = ProcessLogicTests.NewProcess("Logon");
            new DynamicFormViewModelShared(process);
            try
            {
                var provider = new BasicTokenAuthProvider
                {
                    BaseUrl = "http://server/", AuthMethod = HttpMethod.Post, AuthMediaType = "application/json", TokenBodyPath = "token",
                    SaveTokenBodyHandlers = new List<IDynamicFormActionHandler>
                    {
                        new UpdatePropertyHandler { ContextSource = EvaluationContextSource.ActionData, SourcePropertyName = "DisplayName", DestinationPropertyName = "User" }
                    }
                };

                await provider.PerformAuthentication("api/logon", new Dictionary<string, System.Tuple<AuthFieldType, object>>());

                Assert.Equal("t-17", provider.Token);
                Assert.Equal("Carol", process.PropertyBag["User"]?.ToString());
            }
            finally
            {
                ServiceRegistry.RemoveService<IDynamicFormViewModelShared>();
                ServiceRegistry.RegisterService<IRestClientFactory>(new RestClientFactory());
            }
        }
    }
}
