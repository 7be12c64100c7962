using Android.Views;
using Android.Widget;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Xunit;

namespace Smartphone.App.Tests.Panels
{
    /// <summary>
    /// The panels of the main activity that every page is laid into.
    /// </summary>
    public class PanelManagerTests
    {
        private readonly MainActivity _activity = AppHost.MainActivity();

        [Fact]
        public void ViewsGoToThePanelOfTheirLocation()
        {
            var panels = new PanelManager(_activity);
            var header = new TextView(_activity);
            var field = new EditText(_activity);
            var buttons = new LinearLayout(_activity);

            panels.AddView(PanelLocation.Top, header);
            panels.AddView(PanelLocation.Middle, field);
            panels.AddView(PanelLocation.Bottom, buttons);

            Assert.Same(panels.TopLayout, header.Parent);
            Assert.Same(panels.MiddleLayout, field.Parent);
            Assert.Same(panels.BottomLayout, buttons.Parent);

            // a cached view of the previous page moves to its new panel
            panels.AddView(PanelLocation.Top, field);

            Assert.Same(panels.TopLayout, field.Parent);
            Assert.Equal(0, panels.MiddleLayout.ChildCount);
        }

        [Fact]
        public void EmptyPanelsAreHiddenUntilTheNextPage()
        {
            var panels = new PanelManager(_activity);
            panels.AddView(PanelLocation.Bottom, new Button(_activity));

            panels.SetPanelVisibilityForNoChild();

            Assert.Equal(ViewStates.Gone, panels.TopLayout.Visibility);
            Assert.Equal(ViewStates.Gone, panels.MiddleLayout.Visibility);
            Assert.Equal(ViewStates.Gone, panels.ListLayout.Visibility);
            Assert.Equal(ViewStates.Visible, panels.BottomLayout.Visibility);
            Assert.Equal(ViewStates.Gone, _activity.FindViewById(Smartphone.App.Android.Resource.Id.main_layout_scroll).Visibility);

            panels.ClearViews();

            Assert.Equal(0, panels.BottomLayout.ChildCount);
            Assert.Equal(ViewStates.Visible, panels.TopLayout.Visibility);
            Assert.Equal(ViewStates.Visible, panels.MiddleLayout.Visibility);
        }

        [Fact]
        public void NextButtonIsFoundByItsTagInAnyPanel()
        {
            var panels = new PanelManager(_activity);
            var strip = new LinearLayout(_activity);
            var next = new Button(_activity) { Tag = DynamicPage.NEXT_BUTTON };
            strip.AddView(next);
            panels.AddView(PanelLocation.Bottom, strip);

            panels.SetNextButtonEnabled(false);

            Assert.False(next.Enabled);

            panels.SetNextButtonEnabled(true);

            Assert.True(next.Enabled);
        }
    }
}
