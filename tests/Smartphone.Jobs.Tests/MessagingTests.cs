using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Smartphone.Provisioning.Tests;
using Xunit;

namespace Smartphone.Jobs.Tests
{
    /// <summary>The server stand-in with the samples of stubs/Server, told to refuse api/refused, once for the test class.</summary>
    public sealed class MessagingServer : SampleServer
    {
        public MessagingServer() : base("--refuse", "api/refused")
        {
        }
    }

    /// <summary>The jobs of the Messaging sample: local data, server messaging and sign-in, as carol does them.</summary>
    public class MessagingTests : IClassFixture<MessagingServer>
    {
        private static readonly string[] LogOn = { "tap Server messaging", "type User carol", "type Password carol-pw", "type Location Depot1", "tap Log on" };

        private readonly MessagingServer _server;

        public MessagingTests(MessagingServer server)
        {
            _server = server;
        }

        /// <summary>The value a label shows: the line after its caption.</summary>
        private static string Label(string screen, string caption)
        {
            var lines = screen.Split('\n');
            return lines[Array.FindIndex(lines, l => l.Trim() == $"TextView \"{caption}\"") + 1].Trim();
        }

        [Fact]
        public void LocalDataSavedIsListedAndDeletedItemsLeaveTheList()
        {
            var screens = _server.Run("carol", "tap Local data", "type Name Alpha", "tap Save", "type Name Beta", "tap Save", "type Name Alpha", "tap Delete");

            Assert.Contains("DragDropListView\n              TextView \"Alpha\"\n              TextView \"Beta\"", screens[4]);
            Assert.DoesNotContain("TextView \"Alpha\"", screens[6]);
            Assert.Contains("TextView \"Beta\"", screens[6]);
        }

        [Fact]
        public void ASubmittedItemIsStoredOnTheServerAndARefusedOneEndsAsAPoisonMessage()
        {
            var screens = _server.Run("carol", LogOn.Concat(new[] { "type Item Bolts", "tap Submit now", "tap Fetch", "tap Enqueue refused", "wait 18", "tap Queue count" }).ToArray());

            Assert.Contains("TextView \"Logged on\"", screens[4]);
            Assert.Equal("TextView \"Submitted\"", Label(screens[6], "Status"));
            Assert.Contains("\"Item\": \"Bolts\"", screens[7]);
            Assert.Contains(_server.Server.Output, l => l.Contains("kept api/orders/") && l.Contains("\"Item\":\"Bolts\""));

            // retried three times, then handed to the poison message service, and gone from the queue without being parked
            Assert.Contains(_server.Server.Output, l => l.Contains("poison message: POST " + _server.Server.Url + "api/refused answered 500"));
            Assert.True(_server.Server.Output.Count(l => l == "POST /api/refused 500") >= 4);
            Assert.Equal("TextView \"0\"", Label(screens[10], "Queued"));
            Assert.Equal("TextView \"0\"", Label(screens[10], "Parked"));
        }

        [Fact]
        public void OpenIdSignInOfAUserOfTheServerIsTakenByTheServiceAndAnotherUserIsRefused()
        {
            var before = _server.Server.Output.Count;
            var screens = _server.Run("carol", "tap Sign-in", "tap Sign in with OpenId", "openid approve carol", "tap Sign out", "openid end",
                "tap Sign in with OpenId", "openid approve mallory", "tap OK");

            Assert.Contains("-> browser: android.intent.action.VIEW " + _server.Server.Url + "identity/authorize?response_type=code&client_id=mobilestar", screens[1]);
            Assert.Equal("TextView \"Signed in\"", Label(screens[2], "Status"));
            Assert.Contains("POST /api/auth/exit 200", _server.Server.Output.Skip(before));
            Assert.Contains("identity/endsession?id_token_hint=", screens[3]);
            Assert.StartsWith("== MainActivity: SIGN-IN ==", screens[4]);
            Assert.Contains("TextView #dialogMessage \"Logon failed\"", screens[6]);
            Assert.StartsWith("== MainActivity: MESSAGING ==", screens[7]);
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndTheRefusalTakesTheUserBackToTheStart()
        {
            var screens = _server.Run("carol", "tap Server messaging", "type User carol", "type Password wrong", "tap Log on", "tap OK", "tap Server messaging");

            Assert.Contains("TextView #dialogMessage \"Logon failed\"", screens[3]);
            Assert.Contains("TextView \"Logged off\"", screens[3]);
            Assert.StartsWith("== MainActivity: MESSAGING ==", screens[4]);
            Assert.StartsWith("== MainActivity: SERVER MESSAGING ==", screens[5]);
        }

        [Fact]
        public void ASurveySentBeforeLoggingOnIsRefusedAndOneSentAfterIsKeptByTheServer()
        {
            var screens = _server.Run("carol", new[] { "tap Survey", "tap Send survey", "tap OK" }.Concat(LogOn)
                .Concat(new[] { "back", "tap Survey", "type \"Was the site safe?\" yes", "type Comments fine", "tap Send survey", "wait 3" }).ToArray());

            Assert.Contains("TextView #dialogHeader \"Logon failed\"", screens[1]);
            Assert.StartsWith("== MainActivity: MESSAGING ==", screens[2]);
            Assert.Equal("TextView \"Survey queued\"", Label(screens[12], "Status"));
            Assert.Contains(_server.Server.Output, l => l.Contains("kept api/surveycompletion/") && l.Contains("\"Responses\":[{\"QuestionId\":1,\"Answer\":\"yes\""));
        }

        [Fact]
        public void ThePinsRightResponseIsAcceptedAndAnotherRefused()
        {
            var data = Directory.CreateTempSubdirectory("smartphone-job-").FullName;
            using (var host = Programs.Launch("AndroidHost.dll", "--data", data))
            using (new Timer(_ => host.Kill(true), null, TimeSpan.FromMinutes(3), Timeout.InfiniteTimeSpan))
            {
                _ = host.StandardError.ReadToEndAsync();
                host.StandardInput.WriteLine($"menu\npick Configure\nscan {{\"CompanyName\":\"Acme\",\"UserName\":\"carol\",\"MCSAgentURL\":\"{_server.Server.Url}\"}}\ntap Sign-in");
                host.StandardInput.Flush();
                string line;
                while ((line = host.StandardOutput.ReadLine()) != null && line.Trim() != "TextView \"Challenge\"")
                {
                }
                // the supervisor's side: the first four bytes of the challenge's SHA-256, little-endian, modulo 10000
                var challenge = host.StandardOutput.ReadLine().Trim().Split('"')[1];
                int right = (int)(BitConverter.ToUInt32(SHA256.HashData(Encoding.UTF8.GetBytes(challenge)), 0) % 10000);
                host.StandardInput.WriteLine($"type Response {right:D4}\ntap Check PIN\ntype Response {(right + 1) % 10000:D4}\ntap Check PIN\nquit");
                var screens = Regex.Split(host.StandardOutput.ReadToEnd(), "^> .*\n", RegexOptions.Multiline);

                Assert.Equal("TextView \"PIN accepted\"", Label(screens[2], "PIN"));
                Assert.Equal("TextView \"PIN refused\"", Label(screens[4], "PIN"));
            }
        }

        [Fact]
        public void ReferenceDataIsDownloadedOnceAndThenAskedForOnlyIfModifiedSince()
        {
            var screens = _server.Run("carol", LogOn.Concat(new[] { "tap Reference data", "tap Reference data" }).ToArray());

            Assert.Equal("TextView \"Reference data downloaded\"", Label(screens[5], "Status"));
            Assert.Contains("TextView \"Bolt\"\n              TextView \"Nut\"\n              TextView \"Washer\"", screens[5]);
            Assert.Equal("TextView \"Reference data unchanged\"", Label(screens[6], "Status"));
            Assert.Contains("TextView \"Washer\"", screens[6]);
            Assert.Contains("GET /api/referencedata/Products 304", _server.Server.Output);
        }
    }
}
