using Xunit;

namespace Smartphone.Jobs.Tests
{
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
