using System;
using System.IO;
using System.Linq;
using Smartphone.Provisioning.Tests;
using Xunit;

namespace Smartphone.Jobs.Tests
{
    /// <summary>The server stand-in with the samples of stubs/Server, once for a test class.</summary>
    public sealed class SampleServer : IDisposable
    {
        public SampleServer()
        {
            var folder = Programs.ServerFolder();
            Server = new ServerProcess(Path.Combine(folder, "apps"), Path.Combine(folder, "users.json"));
        }

        public ServerProcess Server { get; }

        /// <summary>The app on a new data folder, provisioned for <paramref name="user"/> by the QR code of menu Configure, then <paramref name="commands"/>: the screens after them.</summary>
        public string[] Run(string user, params string[] commands)
        {
            var data = Directory.CreateTempSubdirectory("smartphone-job-").FullName;
            var login = new[] { "menu", "pick Configure", $"scan {{\"CompanyName\":\"Acme\",\"UserName\":\"{user}\",\"MCSAgentURL\":\"{Server.Url}\"}}" };
            return Programs.StartApp(data, login.Concat(commands).ToArray()).Skip(login.Length + 1).ToArray();
        }

        public void Dispose() => Server.Dispose();
    }

    /// <summary>What the runner plays of Android that jobs wait on, on the Notify sample's Prompts page: a dialog's answer, time passing.</summary>
    public class RunnerTests : IClassFixture<SampleServer>
    {
        private readonly SampleServer _server;

        public RunnerTests(SampleServer server)
        {
            _server = server;
        }

        [Fact]
        public void AYesAnswerOfAPromptRunsTheHandlersAfterItAndNoDoesNot()
        {
            var screens = _server.Run("nora", "tap Ask", "tap No", "tap Ask", "tap Yes");
            Assert.Contains("TextView #dialogMessage \"Go on?\"", screens[0]);
            Assert.StartsWith("== MainActivity: PROMPTS ==", screens[1]);
            Assert.DoesNotContain("-- dialog --", screens[1]);
            Assert.StartsWith("== MainActivity: ANSWERED YES ==", screens[3]);
        }

        [Fact]
        public void ASecondToastShownRightAfterTheFirstAppearsOnceItsTimeHasCome()
        {
            var screens = _server.Run("nora", "tap Two toasts", "wait 5");
            Assert.Contains("toast: First toast", screens[0]);
            Assert.DoesNotContain("toast: Second toast", screens[0]);
            Assert.Contains("toast: Second toast", screens[1]);
        }
    }
}
