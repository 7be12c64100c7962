using System;
using Xunit;

namespace Smartphone.Jobs.Tests
{
    /// <summary>
    /// The Forms sample (stubs/Server/apps/Forms) as its user fiona works it from the app's start: a form whose validators refuse
    /// and accept, pages of choices and of every other control, a sub-process that answers the summary, and a logic page whose
    /// buttons chain the handler families.
    /// </summary>
    public sealed class FormsTests : IClassFixture<SampleServer>
    {
        private readonly SampleServer _server;

        public FormsTests(SampleServer server)
        {
            _server = server;
        }

        private string[] Start(params string[] commands) => _server.Run("fiona", commands);

        [Fact]
        public void TheFormRefusesWhatItsValidatorsRefuseAndCarriesEachChoiceToTheSummaryAndTheSubProcessAnswerBack()
        {
            var screens = Start(
                "type Name A", "type Quantity 8", "type Weight 2.5", "type EAN 4006381333931", "type Email a@b.co", "type Driver Dee", "type Vehicle AB12",
                "tap Next", "tap OK", "type Name Al", "tap Next", "tap OK", "type Permit P1", "tap Next",
                "choose Colour Green", "tap Urgent", "tap Signed", "tap Delivery", "set DatePicker 2025-03-14", "tap Done",
                "set Rating 7", "tap Medium", "tap \"Tyres\" 1", "tap \"Lights\" 2", "tap Next",
                "tap Next", "tap Choose depot", "tap South");

            Assert.Contains("TextView #dialogMessage \"The value for Name must be between 2 and 20 characters long\"", screens[7]);
            Assert.Contains("== MainActivity: FORM ==", screens[8]);
            // with Quantity above 5, the conditional validator wants a permit
            Assert.Contains("TextView #dialogMessage \"Some form data is invalid. Please correct these errors before continuing.\"", screens[10]);
            Assert.StartsWith("== MainActivity: CHOICES ==", screens[13]);
            Assert.Contains("CustomAppCompatSpinner value \"Green\"", screens[14]);
            Assert.Contains("DatePicker value \"2025-03-14\"", screens[18]);
            Assert.Contains("RadioButton \"Medium\" [x]", screens[21]);
            Assert.StartsWith("== MainActivity: MORE ==", screens[24]);
            Assert.Contains("EditTextWithIcon hint \"Reference\"", screens[24]);
            Assert.Contains("Button \"Dispatch now\"", screens[24]);
            Assert.StartsWith("== MainActivity: DEPOT ==", screens[26]);

            var summary = screens[27].Replace(Environment.NewLine, "\n");
            Assert.StartsWith("== MainActivity: SUMMARY ==", summary);
            foreach (var (label, value) in new[] { ("Name", "Al"), ("Colour", "Green"), ("Urgent", "True"), ("Signed", "True"), ("Rating", "7"), ("Size", "M"), ("Depot", "South depot") })
            {
                Assert.Contains($"TextView \"{label}\"\n              TextView \"{value}\"", summary);
            }
            Assert.Contains("TextView \"Delivery\"\n              TextView \"03/14/2025", summary);
            Assert.Matches("\"Question\": \"Tyres\",\\s+\"Answer\": \"Y\"[^]]+\"Question\": \"Lights\",\\s+\"Answer\": \"N\"", summary);
        }

        [Fact]
        public void TheMorePageShowsTheServersPictureAndTheListsRowsAndTheTextBoxsButtonRunsItsAction()
        {
            var screens = Start(
                "type Name Al", "type Quantity 3", "type Weight 2.5", "type EAN 4006381333931", "type Email a@b.co", "type Driver Dee", "type Vehicle AB12",
                "tap Next", "tap Next", "type Reference DN-7", "press Reference");

            Assert.Contains("DisposableImageView \"Logo\" image 160x60", screens[9]);
            Assert.Contains("DragDropListView\n              TextView \"Ann\"\n              TextView \"Ben\"", screens[9].Replace(Environment.NewLine, "\n"));
            Assert.Contains("EditTextWithIcon \"DN-7\" hint \"Reference\" button", screens[9]);
            Assert.DoesNotContain("toast:", screens[9]);
            Assert.Contains("toast: Looking up DN-7", screens[10]);
        }

        [Fact]
        public void TheLogicPageChainsItsHandlersIntoTheLabelsAndClearsOnlyAfterYes()
        {
            var screens = Start(
                "tap Logic", "type Item Box", "type Qty 3", "type Price 20", "tap Add line", "type Qty \"\"", "tap Add line", "tap OK",
                "type Item Crate", "type Qty 2", "type Price 40.25", "tap Add line", "tap Add line", "tap Clear", "tap No", "tap OK", "tap Clear", "tap Yes");

            string Label(int screen, string label) =>
                screens[screen].Replace(Environment.NewLine, "\n").Split($"TextView \"{label}\"\n")[1].Split('\n')[0].Trim();

            Assert.Equal(("TextView \"1\"", "TextView \"3\"", "TextView \"60\"", "TextView \"Small order\""), (Label(4, "Lines"), Label(4, "Units"), Label(4, "Total"), Label(4, "Verdict")));
            // an emptied Qty is refused by its validator before the line is added
            Assert.Contains("TextView #dialogMessage \"The value for Qty must be between 1 and 1000\"", screens[6]);
            Assert.Equal(("TextView \"1\"", "TextView \"60\""), (Label(7, "Lines"), Label(7, "Total")));
            Assert.Equal(("TextView \"2\"", "TextView \"140.5\"", "TextView \"Large order\"", "TextView"), (Label(11, "Lines"), Label(11, "Total"), Label(11, "Verdict"), Label(11, "Note")));
            Assert.Equal(("TextView \"7\"", "TextView \"221\"", "TextView \"3\"", "TextView \"Three lines or more\""), (Label(12, "Units"), Label(12, "Total"), Label(12, "Added"), Label(12, "Note")));
            Assert.Contains("toast: 3 lines, total 221", screens[12]);
            Assert.Contains("TextView #dialogMessage \"Clear all 3 lines?\"", screens[13]);
            Assert.Contains("TextView #dialogMessage \"The 3 lines stay\"", screens[14]);
            Assert.Equal(("TextView \"0\"", "TextView \"0\"", "TextView \"3\""), (Label(17, "Lines"), Label(17, "Total"), Label(17, "Added")));
        }
    }
}
