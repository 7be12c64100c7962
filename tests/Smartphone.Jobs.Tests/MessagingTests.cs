using System;
using System.Linq;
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
