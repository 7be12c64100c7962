using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Tasks;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Device;
using Smartphone.Core.Device.PushNotifications;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using Smartphone.Core.Tests.Data;
using Smartphone.Provisioning.Tests;
using Xunit;

namespace Smartphone.Core.Tests.Messaging
{
    /// <summary>
    /// ServerApi's push registration against the messaging server stand-in (in its own process): made with the device's push token
    /// when the user logs on, deleted when the user logs off.
    /// </summary>
    [Collection("ServiceRegistry")]
    public sealed class NotificationRegistrationTests : IDisposable
    {
        private readonly ServerProcess _server;

        private readonly AppStorage _storage = new AppStorage();

        private readonly ServerApi _api;

        public NotificationRegistrationTests()
        {
            var folder = Programs.ServerFolder();
            _server = new ServerProcess(Path.Combine(folder, "apps"), Path.Combine(folder, "users.json"));
#pragma warning disable CS0618 // the platform's own background manager needs Android; the core's plain one does here
            ServiceRegistry.RegisterService<IBackgroundService>(new BackgroundSyncManager());
#pragma warning restore CS0618
            ServiceRegistry.RegisterService<IMessegeSender>(new MessageSender());
            ServiceRegistry.RegisterService(Fake<IConfigurationManager>.With(("Tasks", new List<IScheduledTask>()), ("ConfigurationVersion", "1.0.0"),
                ("CurrentApplication", new DataApplication { Name = "Notify" })));
            var device = Fake<IDeviceInfoService>.With(("SerialNumber", "SN-17"), ("Platform", "Droid"), ("HardwareId", "hw-17"), ("ModelName", "Pixel"), ("OSVersion", "10"));
            ServiceRegistry.RegisterService(device);
            _api = new ServerApi(device, Fake<INetworkInfo>.With()) { BaseUrl = _server.Url };
        }

        /// <summary>The registrations the server keeps, once there are <paramref name="count"/> of them (or after 10 s).</summary>
        private async Task<JArray> Registrations(int count)
        {
            using (var client = new HttpClient())
            {
                for (var tries = 0; ; tries++)
                {
                    var kept = JArray.Parse(await client.GetStringAsync(_server.Url + "api/notificationregistrations"));
                    if (kept.Count == count || tries == 100)
                    {
                        return kept;
                    }
                    await Task.Delay(100);
                }
            }
        }

        [Fact]
        public async Task TheLoggedOnUsersDeviceIsRegisteredWithItsPushTokenAndUnregisteredOnLogoff()
        {
            ServiceRegistry.RegisterService(Fake<IPushNotificationService>.With(("NotificationToken", "token-17")));

            Assert.True((await _api.Logon("nora", "depot", "nora-pw")).IsSuccess());
            var registration = (JObject)Assert.Single(await Registrations(1));
            Assert.NotEmpty((string)registration["RegistrationId"]);
            registration.Remove("RegistrationId");
            Assert.True(JToken.DeepEquals(new JObject { ["User"] = "nora", ["Location"] = "depot", ["Platform"] = "Droid", ["SerialNumber"] = "SN-17", ["NotificationToken"] = "token-17" }, registration),
                registration.ToString());

            await _api.Logoff();
            Assert.Empty(await Registrations(0));
        }

        public void Dispose()
        {
            foreach (var remove in new Action[] { ServiceRegistry.RemoveService<IPushNotificationService>, ServiceRegistry.RemoveService<IDeviceInfoService>,
                ServiceRegistry.RemoveService<IMessegeSender>, ServiceRegistry.RemoveService<IBackgroundService>, ServiceRegistry.RemoveService<TaskManager> })
            {
                remove();
            }
            ServiceRegistry.RegisterSingleton<IConfigurationManager>(() => new ConfigurationManager());
            _storage.Dispose();
            _server.Dispose();
        }
    }
}
