using System;
using Android.Content;
using Newtonsoft.Json.Linq;
using NSubstitute;
using Smartphone.App.Android.Business.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Xunit;

namespace Smartphone.App.Tests.Links
{
    /// <summary>
    /// A mobilestar: link the app's filter takes: with no application running it provisions the user and company it names;
    /// with one running it raises LaunchAppFromUrl there when it names that application, and does nothing when it names another.
    /// </summary>
    public class LaunchAppFromUrlTaskTests : IDisposable
    {
        private readonly IConfigurationManager _realConfiguration = ServiceRegistry.RequestService<IConfigurationManager>();

        private readonly IDynamicFormViewModelShared _realForm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();

        private readonly IConfigurationManager _configuration = Substitute.For<IConfigurationManager>();

        private readonly IDynamicFormViewModelShared _form = Substitute.For<IDynamicFormViewModelShared>();

        public LaunchAppFromUrlTaskTests()
        {
            ServiceRegistry.RegisterService(_configuration);
            ServiceRegistry.RegisterService(_form);
        }

        public void Dispose()
        {
            ServiceRegistry.RegisterService(_realConfiguration);
            ServiceRegistry.RegisterService(_realForm);
        }

        private static bool Open(string link) =>
            new LaunchAppFromUrlTask().Handle(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(link)), null);

        [Fact]
        public void WithNoApplicationRunningAProvisioningLinkLogsInItsUserOfItsCompany()
        {
            _configuration.CurrentApplication.Returns((DataApplication)null);

            Assert.False(Open("mobilestar://apptype=Provisioning&user=otto&company=Acme"));

            _configuration.Received().AutoProvision("otto", "Acme");
            _form.DidNotReceiveWithAnyArgs().ProcessEvent(null);
        }

        [Fact]
        public void ALinkRaisesItsActionInTheRunningApplicationItNamesOnly()
        {
            _configuration.CurrentApplication.Returns(new DataApplication { Name = "Outside" });

            Open("mobilestar://apptype=Sample&actionid=Hello");
            _form.DidNotReceiveWithAnyArgs().ProcessEvent(null);

            Open("mobilestar://apptype=outside&actionid=Hello&x=3");
            _form.Received().ProcessEvent(Arg.Is<DynamicFormAction>(a => a.ActionType == ActionType.LaunchAppFromUrl && a.Identifier == "Hello"
                && JToken.DeepEquals((JObject)a.Data, JObject.Parse("{'apptype':'outside','actionid':'Hello','x':'3'}"))));
            _configuration.DidNotReceiveWithAnyArgs().AutoProvision(null, null);
        }
    }
}
