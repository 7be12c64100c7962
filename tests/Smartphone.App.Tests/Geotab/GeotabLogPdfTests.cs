using System.IO;
using System.Linq;
using Android.Graphics.Pdf;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Providers;
using Xunit;

namespace Smartphone.App.Tests.Geotab
{
    /// <summary>The driver's log PDF: the rows of the day's duty statuses.</summary>
    public class GeotabLogPdfTests
    {
        [Fact]
        public void AStatusAddressIsCutAtItsLastComma()
        {
            var status = new JObject { ["dateTime"] = "2025-03-14T08:00:00Z", ["status"] = "ON", ["endTime"] = "09:30:00", ["addressDetail"] = "Weigh station, Millbrook" };
            var document = new PdfDocument();
            var page = document.StartPage(new PdfDocument.PageInfo.Builder(1160, 1500, 1).Create());
            new GeotabGraphPdfProvider().DrawStatuses(page, new JObject { ["Statuses"] = new JArray(status) });
            document.FinishPage(page);
            var pdf = new MemoryStream();
            document.WriteTo(pdf);

            using (var read = UglyToad.PdfPig.PdfDocument.Open(pdf.ToArray()))
            {
                Assert.EndsWith("09:30 Weigh station", string.Join(" ", read.GetPage(1).GetWords().Select(w => w.Text)));
            }
        }
    }
}
