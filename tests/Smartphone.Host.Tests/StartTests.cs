using System;
using System.IO;
using Xunit;

namespace Smartphone.Host.Tests
{
    /// <summary>The app started once in the host runner, on a new data folder, as a person starts it.</summary>
    public sealed class StartedApp : IDisposable
    {
        private readonly string _data = Directory.CreateTempSubdirectory("smartphone-host-").FullName;

        public StartedApp()
        {
            Host = new AndroidHost.Host(typeof(Smartphone.App.Android.Resource), _data);
            FirstScreen = Host.Start();
        }

        public AndroidHost.Host Host { get; }

        public string FirstScreen { get; }

        public void Dispose()
        {
            try
            {
                Directory.Delete(_data, true);
            }
            catch (IOException)
            {
                // the app still writes its log there
            }
        }
    }

    /// <summary>SplashActivity → MainActivity → ConfigurationManager.StartApplication: with no application yet, the provisioning page.</summary>
    public class StartTests : IClassFixture<StartedApp>
    {
        private readonly StartedApp _app;

        public StartTests(StartedApp app)
        {
            _app = app;
        }

        [Fact]
        public void FirstScreenIsTheProvisioningPageWithItsFieldsAndButtons()
        {
            var screen = _app.FirstScreen;
            Assert.StartsWith("== MainActivity: PROVISIONING ==", screen);
            Assert.Contains("EditTextWithIcon hint \"Customer Name\"", screen);
            Assert.Contains("EditTextWithIcon hint \"Username\"", screen);
            Assert.Contains("StateNotifableImageButton \"LoginButton\"", screen);
            Assert.Contains("TextView \"Download\"", screen);
            Assert.Contains("menu (closed): Configure", screen);
            Assert.DoesNotContain("!!", screen);
        }

        [Fact]
        public void LoginWithoutCustomerNameShowsTheValidationMessage()
        {
            var screen = _app.Host.Run("tap LoginButton");
            Assert.Contains("error \"The value for customer name must be between 1 and 100 characters long\"", screen);
        }
    }
}
