using System;
using System.IO;
using System.Linq;
using Smartphone.Core.Framework;
using Smartphone.Provisioning.Tests;
using Stripe;
using Xunit;

namespace Smartphone.Jobs.Tests
{
    /// <summary>
    /// The Fleet sample against the server stand-in playing MyGeotab (its data file stubs/Server/geotab.json) and Stripe:
    /// the driver's Geotab page from the app's start, and a card token through the payment provider the started app registers.
    /// </summary>
    [Collection("The app in this process")]
    public sealed class FleetTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("smartphone-fleet-").FullName;

        private readonly string _server = Programs.ServerFolder();

        private ServerProcess Server() =>
            new ServerProcess(Path.Combine(_server, "apps"), Path.Combine(_server, "users.json"), "--geotab", Path.Combine(_server, "geotab.json"));

        [Fact]
        public void ADriverIsRefusedAWrongPasswordThenSignsInReadsTodaysLogsAndAddsAStatusThatIsReadBack()
        {
            using (var server = Server())
            {
                var screens = Programs.StartApp(new[] { "--data", Path.Combine(_folder, "data"), "--geotab", server.Url },
                    "menu", "pick Configure", $"scan {{\"CompanyName\":\"Acme\",\"UserName\":\"dave\",\"MCSAgentURL\":\"{server.Url}\"}}",
                    "type Driver dave", "type Password lorry", "type \"Vehicle serial\" G9000012", "tap Sign in",
                    "type Password truck", "tap Sign in",
                    "type \"New status\" SB", "type Comment Lunch", "tap Add status");

                Assert.StartsWith("== MainActivity: GEOTAB SIGN-IN ==", screens[7]);
                Assert.Contains("TextView \"Sign-in refused\"", screens[7]);

                var today = screens[9];
                Assert.StartsWith("== MainActivity: TODAY ==", today);
                Assert.Contains("TextView \"Dave\"", today);
                Assert.Contains("TextView \"Truck 12\"", today);
                // yesterday's last status (OFF) carries over from midnight to today's first, ON, then D until now (lengths by the hour)
                Assert.Matches(@"DragDropListView\n +LinearLayout\n +TextView ""OFF""\n +TextView ""\d+ h \d\d m""\n +TextView ""Truck stop, Riverton""[\s\S]*""ON""[\s\S]*""D""", today);
                // no status of a time to come, whose length would read "-4 h -59 m"
                Assert.DoesNotContain("TextView \"-", today);
                Assert.Contains("TextView \"11 hours of driving exceeded\"", today);
                Assert.Contains("TextView \"312\"", today);
                Assert.DoesNotContain("TextView \"SB\"", today);

                Assert.Matches(@"TextView ""D""[\s\S]*TextView ""SB""[\s\S]*TextView ""Lunch""", screens[12]);
            }
        }

        [Fact]
        public void TheLogPdfHoldsTheDriverAndTodaysStatuses()
        {
            using (var server = Server())
            {
                var data = Path.Combine(_folder, "data");
                Programs.StartApp(new[] { "--data", data, "--geotab", server.Url },
                    "menu", "pick Configure", $"scan {{\"CompanyName\":\"Acme\",\"UserName\":\"dave\",\"MCSAgentURL\":\"{server.Url}\"}}",
                    "type Driver dave", "type Password truck", "type \"Vehicle serial\" G9000012", "tap Sign in", "sign Signature", "tap Log PDF");

                using (var pdf = UglyToad.PdfPig.PdfDocument.Open(Path.Combine(data, "external", "Documents", "driver-log.pdf")))
                {
                    var text = string.Join(" ", pdf.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
                    Assert.Contains("Dave Driver", text);
                    // the day's first status: OFF, carried over from midnight
                    Assert.Contains("OFF 00:00", text);
                }
            }
        }

        [Fact]
        public void TheStartedAppsPaymentProviderGetsATokenForAValidCardAndStripesErrorForAnExpiredOne()
        {
            using (var server = Server())
            {
                AndroidHost.Host.UseStripe(server.Url, "pk_test_fleet");
                new AndroidHost.Host(typeof(Smartphone.App.Android.Resource), Path.Combine(_folder, "data")).Start();
                var payments = ServiceRegistry.RequestService<IPaymentProvider>();

                var token = payments.CreateToken("{'Number':'4242424242424242','ExpiryMonth':12,'ExpiryYear':2099,'Cvv':'123'}", false, "pk_test_fleet");
                Assert.StartsWith("tok_", token);

                var refusal = Assert.Throws<StripeException>(() => payments.CreateToken("{'Number':'4242424242424242','ExpiryMonth':1,'ExpiryYear':2020,'Cvv':'123'}", false, "pk_test_fleet"));
                Assert.Equal("card_error", refusal.StripeError.Type);
                Assert.Equal("invalid_expiry_year", refusal.StripeError.Code);
            }
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
                // the app started in this process still writes its log there
            }
        }
    }
}
