using System;
using System.IO;
using System.Linq;
using Smartphone.Core.Framework;
using Smartphone.Provisioning.Tests;
using UglyToad.PdfPig;
using Xunit;
using BitmapFactory = Android.Graphics.BitmapFactory;

namespace Smartphone.Jobs.Tests
{
    /// <summary>
    /// The Printing sample's delivery note, as its users print it: a PDF (plain and Flexi), a mobile print to the printer of the
    /// user's configuration (Zebra, Woosim, Brother), a Zebra format print of a saved template, and Android print of the built PDF.
    /// </summary>
    [Collection("The app in this process")]
    public sealed class PrintingTests : IClassFixture<SampleServer>, IDisposable
    {
        private const string Zebra = "bluetooth \"Zebra ZQ520\" AC:3F:A4:00:00:01 bonded";

        private readonly SampleServer _server;

        private readonly string _folder = Directory.CreateTempSubdirectory("smartphone-printing-").FullName;

        /// <summary>The data folder of the last start.</summary>
        private string _data;

        public PrintingTests(SampleServer server)
        {
            _server = server;
        }

        /// <summary>Provisioning for <paramref name="user"/> by the QR code of menu Configure, then the delivery note filled in.</summary>
        private string[] Note(string user) => new[]
        {
            "menu", "pick Configure", $"scan {{\"CompanyName\":\"Acme\",\"UserName\":\"{user}\",\"MCSAgentURL\":\"{_server.Server.Url}\"}}",
            "type Customer Acme Stores", "type Reference DN-1001", "type Item Bolts", "type Quantity 12", "tap Add line", "type Item Nuts", "type Quantity 30", "tap Add line"
        };

        /// <summary>The app on a new data folder with the delivery note of <paramref name="user"/>, then <paramref name="commands"/>: the screens after them.</summary>
        private string[] Run(string user, params string[] commands)
        {
            _data = Path.Combine(_folder, Guid.NewGuid().ToString("N"));
            var screens = Programs.StartApp(_data, Note(user).Concat(commands).ToArray());
            Assert.True(screens[Note(user).Length].StartsWith("== MainActivity: DELIVERY NOTE =="), string.Join("\n", screens));
            return screens.Skip(Note(user).Length + 1).ToArray();
        }

        private string Printed(string pattern) => Directory.GetFiles(Path.Combine(_data, "printed"), pattern).Single();

        private static string[] Words(string pdf)
        {
            using (var document = PdfDocument.Open(pdf))
            {
                return document.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text).ToArray();
            }
        }

        [Fact]
        public void ABuiltPdfHoldsTheTypedValuesAndTheFlexiPdfARowForEachLine()
        {
            Run("zoe", "sign Signature", "type \"File name\" delivery.pdf", "tap Build PDF", "type \"File name\" flexi.pdf", "tap Flexi PDF");

            var documents = Path.Combine(_data, "external", "Documents");
            var pdf = string.Join(" ", Words(Path.Combine(documents, "delivery.pdf")));
            Assert.Contains("Delivery note Acme Stores Ref DN-1001 Item Qty ============================== Bolts 12 Nuts 30 Received by", pdf);
            var flexi = string.Join(" ", Words(Path.Combine(documents, "flexi.pdf")));
            Assert.Contains("Delivery note Acme Stores Bolts 12 Nuts 30", flexi);
            Assert.Contains("Page 1 of 1", flexi);
        }

        [Fact]
        public void AMobilePrintReachesThePrinterOfTheUsersConfiguration()
        {
            var zebra = Run("zoe", "tap Mobile print", "sign Signature", Zebra, "tap Set printer", "tap Mobile print");
            Assert.Contains("toast: Bluetooth printer is not connected.", zebra[0]);
            // the signature, last on the note, in its block at the foot of the page
            var page = BitmapFactory.DecodeFile(Printed("zebra-AC3FA4000001-*.png"), null);
            Assert.Contains(Enumerable.Range(0, page.Width * 100), i => (page.GetPixel(i % page.Width, page.Height - 100 + i / page.Width) & 0xFF) < 128);

            Run("bruno", "bluetooth RJ-4250WB 00:80:77:00:00:03 bonded", "printer 00:80:77:00:00:03", "tap Mobile print");
            Assert.True(new FileInfo(Printed("brother-008077000003-1.png")).Length > 0);

            Run("will", "bluetooth \"Woosim WSP-R240\" 00:15:0E:00:00:02 bonded", "tap Set printer", "tap Mobile print");
            var escPos = File.ReadAllText(Printed("bluetooth-00150E000002.bin"));
            Assert.StartsWith("\u001b@Delivery note\nAcme Stores\nBolts\n", escPos);
        }

        [Fact]
        public void AFormatPrintRecallsTheSavedTemplateWithTheDataFields()
        {
            Run("zoe", Zebra, "tap Set printer", "tap Save template", "tap Format print");
            var zpl = File.ReadAllText(Printed("zebra-*.prn"));
            Assert.Equal("^XA^DFE:DELIVERY.ZPL^FS^FO40,40^A0N,40,40^FN1^FS^FO40,100^BCN,80,Y,N,N^FN2^FS^XZ"
                + "^XA^XFE:DELIVERY.ZPL^FS^FN1^FDAcme Stores^FS^FN2^FDDN-1001^FS^XZ", zpl);
        }

        /// <summary>IPrintProvider is a public call that no page makes: the started app's registered provider prints the built PDF through the print dialog.</summary>
        [Fact]
        public void AndroidPrintWritesTheBuiltPdfThroughThePrintDialog()
        {
            _data = Path.Combine(_folder, "android");
            var host = new AndroidHost.Host(typeof(Smartphone.App.Android.Resource), _data);
            host.Start();
            foreach (var command in Note("zoe").Append("type \"File name\" delivery.pdf").Append("tap Build PDF"))
            {
                host.Run(command);
            }

            Assert.True(ServiceRegistry.RequestService<IPrintProvider>().PrintFile("delivery.pdf").Result);
            Assert.StartsWith("== MainActivity: DELIVERY NOTE ==", host.Run("wait"));
            Assert.Equal(File.ReadAllBytes(Path.Combine(_data, "external", "Documents", "delivery.pdf")), File.ReadAllBytes(Printed("delivery.pdf")));
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
                // the app started here still writes its log
            }
        }
    }
}
