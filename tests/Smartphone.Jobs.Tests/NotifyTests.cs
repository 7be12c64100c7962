using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json.Nodes;
using Xunit;

namespace Smartphone.Jobs.Tests
{
    /// <summary>
    /// The Notify sample's jobs (user nora; nina for the HTTP log sink): push messages to a logged-on user, a note queued while
    /// offline that the background sync's alarm sends, log events at the log servers, the built-in debug and provisioning password pages.
    /// </summary>
    public class NotifyTests : IClassFixture<SampleServer>
    {
        private static readonly string[] LogOn = { "menu", "pick Messages", "type User nora", "type Password nora-pw", "tap Log on" };

        private readonly SampleServer _server;

        public NotifyTests(SampleServer server)
        {
            _server = server;
        }

        /// <summary>What the server stand-in keeps under <paramref name="path"/>, asked for as nora signed in when <paramref name="signedIn"/>.</summary>
        private JsonArray Kept(string path, bool signedIn = false)
        {
            using (var client = new HttpClient { BaseAddress = new Uri(_server.Server.Url) })
            {
                if (signedIn)
                {
                    var grant = new Dictionary<string, string> { ["grant_type"] = "password", ["client_id"] = "tests", ["client_secret"] = "CLIENT_SECRET_PLACEHOLDER", ["username"] = "nora", ["password"] = "nora-pw" };
                    var token = JsonNode.Parse(client.PostAsync("api/auth/token", new FormUrlEncodedContent(grant)).Result.Content.ReadAsStringAsync().Result);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)token["access_token"]);
                }
                return JsonNode.Parse(client.GetStringAsync(path).Result).AsArray();
            }
        }

        [Fact]
        public void APushMessageRunsItsHandlerAndToastsInFrontAndIsANotificationInTheBackground()
        {
            var screens = _server.Run("nora", LogOn.Concat(new[] { "push NewJob \"Job 42 is ready\" {\"JobId\":42}", "wait 5", "home", "wait 3", "push NewJob \"Job 43 is ready\"" }).ToArray());

            // the message's toast and its handler's come from two threads at once, in either order: the app shows the second 4 s after the first
            Assert.Contains("toast: Job 42 is ready", screens[5] + screens[6]);
            Assert.Contains("toast: Jobs refreshed", screens[5] + screens[6]);
            Assert.Contains("notification: Smartphone | Job 43 is ready", screens[9]);
            Assert.Contains(Kept("api/notificationregistrations"), r => (string)r["User"] == "nora" && ((string)r["NotificationToken"]).Length > 0);
        }

        [Fact]
        public void ANoteQueuedOfflineIsSentByTheBackgroundSyncWhenItsAlarmFallsDue()
        {
            var screens = _server.Run("nora", LogOn.Concat(new[]
            {
                "network none", "type Note Bring milk", "tap Queue note", "back", "menu", "pick Diagnostics",
                "home", "network wifi", "wait 23", "resume", "back", "menu", "pick Diagnostics"
            }).ToArray());

            Assert.Contains("TextView \"api/notes\"", screens[10]);
            Assert.DoesNotContain("api/notes", screens.Last());
            Assert.Contains(Kept("api/notes", true), n => (string)n["Text"] == "Bring milk");
        }

        [Fact]
        public void ALogMessageReachesTheSeqServerAndTheHttpLogEndpoint()
        {
            _server.Run("nora", "menu", "pick Diagnostics", "tap Log a message", "wait 3");
            _server.Run("nina", "tap Log a message", "wait 3");

            Assert.Contains(Kept("api/events"), e => (string)e["@mt"] == "Note from the Diagnostics page");
            Assert.Contains(Kept("api/logs"), e => (string)e["RenderedMessage"] == "Note from the Log page");
        }

        [Fact]
        public void TheDebugPageListsTheApplicationsProcessesAndOpensTheProfilerReport()
        {
            var screens = _server.Run("nora", "menu", "pick Diagnostics", "tap Profile", "menu", "pick About", "tap Profiler");

            Assert.StartsWith("== MainActivity: DEBUG ==", screens[4]);
            Assert.Contains("TextView \"Notify_Main\"", screens[4]);
            Assert.DoesNotContain("Default_Provisioning_Password_Process", screens[4]);
            Assert.StartsWith("== MainActivity: PROFILER ==", screens[5]);
            Assert.Contains("TextView \"GetProcessListHandler\"", screens[5]);
        }

        [Fact]
        public void ProvisioningBehindThePasswordOpensOnlyForTheRightOne()
        {
            var screens = _server.Run("nora", "menu", "pick Provisioning", "type Password nope", "tap OK", "type Password letmein", "tap OK");

            Assert.Contains("toast: Incorrect password", screens[3]);
            Assert.StartsWith("== MainActivity: PROVISIONING ==", screens[5]);
            Assert.Contains("StateNotifableImageButton \"LoginButton\"", screens[5]);
        }
    }
}
