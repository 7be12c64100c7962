using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Smartphone.Provisioning.Tests
{
    /// <summary>
    /// The provisioning job as a person does it: the app on a new data folder, its provisioning page pointed at the server stand-in by the
    /// QR code of menu Configure (ScanQRActionPopulatePropertiesHandler, then the login: DownloadProvisioning with the mobile configuration service).
    /// Each start is a new process, as on the phone.
    /// </summary>
    public sealed class ProvisioningTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("smartphone-provisioning-").FullName;

        private readonly string _server = Programs.ServerFolder();

        private string Data => Path.Combine(_folder, "data");

        private static string[] Login(ServerProcess server, string user) =>
            new[] { "menu", "pick Configure", $"scan {{\"CompanyName\":\"Acme\",\"UserName\":\"{user}\",\"MCSAgentURL\":\"{server.Url}\"}}" };

        [Fact]
        public void OneApplicationDownloadsAndOpensAndASecondStartGoesStraightToItAndFetchesItsChanges()
        {
            var apps = Path.Combine(_folder, "apps");
            foreach (var file in Directory.GetFiles(Path.Combine(_server, "apps"), "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(apps, Path.GetRelativePath(Path.Combine(_server, "apps"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            using (var server = new ServerProcess(apps, Path.Combine(_server, "users.json")))
            {
                var first = Programs.StartApp(Data, Login(server, "bob"));
                Assert.StartsWith("== MainActivity: PROVISIONING ==", first[0]);
                var application = first[3];
                Assert.StartsWith("== MainActivity: SAMPLE ==", application);
                Assert.Contains("TextView \"Welcome to Acme head office\"", application);
                Assert.Contains("EditTextWithIcon hint \"Your name\"", application);
                Assert.Contains("Button \"Next\"", application);

                var manifest = Path.Combine(apps, "Sample", "Application.json");
                File.WriteAllText(manifest, File.ReadAllText(manifest).Replace("Acme head office", "Acme north depot"));

                var second = Programs.StartApp(Data, "pick Switch App");
                Assert.StartsWith("== MainActivity: SAMPLE ==", second[0]);
                Assert.Contains("toast: The current application has been updated", second[0]);
                Assert.Contains("TextView \"Welcome to Acme north depot\"", second[1]);
            }
        }

        [Fact]
        public void AUserTheServerDoesNotKnowIsRefused()
        {
            using (var server = new ServerProcess(Path.Combine(_server, "apps"), Path.Combine(_server, "users.json")))
            {
                var screen = Programs.StartApp(Data, Login(server, "mallory")).Last(s => s.Length > 0);
                Assert.StartsWith("== MainActivity: PROVISIONING ==", screen);
                Assert.Contains("TextView \"No applications configured for this customer/user\"", screen);
                Assert.Contains("TextView \"Download\"", screen);
            }
        }

        [Fact]
        public void TwoApplicationsAreListedByTheAppSelectorWhichOpensTheOneChosenAlsoOnASecondStart()
        {
            using (var server = new ServerProcess(Path.Combine(_server, "apps"), Path.Combine(_server, "users.json")))
            {
                var first = Programs.StartApp(Data, Login(server, "alice").Append("tap Second").ToArray());
                Assert.StartsWith("== MainActivity: SELECT APPLICATION ==", first[3]);
                Assert.Contains("Button \"Sample\"", first[3]);
                Assert.Contains("Button \"Second\"", first[3]);
                Assert.StartsWith("== MainActivity: SECOND ==", first[4]);
                Assert.Contains("Button \"Done\"", first[4]);

                var second = Programs.StartApp(Data, "tap Sample");
                Assert.StartsWith("== MainActivity: SELECT APPLICATION ==", second[0]);
                Assert.StartsWith("== MainActivity: SAMPLE ==", second[1]);
            }
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }
    }
}
