using System.IO;
using System.Linq;
using Smartphone.Provisioning.Tests;
using Xunit;

namespace Smartphone.Jobs.Tests
{
    /// <summary>
    /// The Outside sample and the phone's other programs: links opened in another app, the previous app's files, text messages,
    /// a calendar event, mail and a web page, each from the app's start in the host runner.
    /// </summary>
    public class OutsideTests : IClassFixture<SampleServer>
    {
        private readonly SampleServer _server;

        public OutsideTests(SampleServer server)
        {
            _server = server;
        }

        [Fact]
        public void ALinkProvisionsTheAppItStartsAndALinkToTheRunningAppRunsItsHandler()
        {
            var data = Directory.CreateTempSubdirectory("smartphone-link-").FullName;
            var screens = Programs.StartApp(new[] { "--data", data, "--config-service", _server.Server.Url, "--open", "mobilestar://apptype=provisioning&user=otto&company=Acme" },
                "open mobilestar://apptype=Outside&actionid=Hello&x=3");

            Assert.StartsWith("== MainActivity: OTHER PROGRAMS ==", screens[0]);
            Assert.DoesNotContain("Link opened", screens[0]);
            Assert.Contains("TextView \"Link opened: Hello\"", screens[1]);
        }

        [Fact]
        public void ThePreviousAppStartingTheMigrationCopiesItsFilesIntoTheApps()
        {
            var old = Directory.CreateTempSubdirectory("smartphone-previous-").FullName;
            Directory.CreateDirectory(Path.Combine(old, "files", "forms"));
            File.WriteAllText(Path.Combine(old, "files", "forms", "draft.json"), "{\"Customer\":\"Acme\"}");
            var data = Directory.CreateTempSubdirectory("smartphone-migrated-").FullName;

            Programs.StartApp(new[] { "--data", data, "--previous-app", old }, "launch MigrationActivity");

            Assert.Equal("{\"Customer\":\"Acme\"}", File.ReadAllText(Path.Combine(data, "files", "forms", "draft.json")));
        }

        [Fact]
        public void ATextMessageGoesOutThroughThePhoneWithWhatIsTypedAfterComingBackToThePage()
        {
            var screens = _server.Run("otto", "type \"Phone number\" 5550100", "type Message On my way", "tap Send SMS",
                "tap Calendar", "back", "type \"Phone number\" 5550199", "type Message Running late", "tap \"Send SMS\"");
            Assert.Contains("sms: 5550100 | On my way", screens[2]);
            Assert.Contains("sms: 5550199 | Running late", screens[7]);
        }

        [Fact]
        public void ACalendarEventIsCreatedWithItsReminderAndDeleted()
        {
            var screens = _server.Run("otto", "tap Calendar", "type Title Dentist", "type Starts 2030-01-15 10:00", "type \"Reminder minutes\" 15",
                "tap Add event", "tap Delete event");
            Assert.Contains("calendar: event 1 \"Dentist\" 2030-01-15 10:00 to 2030-01-15 11:00, reminder 15 min before", screens[4]);
            Assert.Contains("calendar: event 1 deleted", screens[5]);
        }

        [Fact]
        public void MailAndAWebPageGoToTheirProgramsAndAnAppNothingTakesRunsTheFallback()
        {
            var screens = _server.Run("otto", "tap Email", "tap Web page", "tap Missing app");
            Assert.Contains("-> mail: android.intent.action.SEND_MULTIPLE to office@acme.example | subject Hello", screens[0]);
            Assert.Contains("-> browser: android.intent.action.VIEW https://www.acme.example/", screens[1]);
            Assert.Contains("TextView \"Cannot launch: fallback ran\"", screens[2]);
        }
    }
}
