using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using Smartphone.App.Android;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.UI.Widget;
using Xunit;

namespace Smartphone.App.Tests.Layouts
{
    /// <summary>
    /// The layouts made from the app's resources hold the views, of the types, that the activity and the dialogs look up.
    /// </summary>
    public class LayoutTests
    {
        [Fact]
        public void MainActivityLayoutCarriesTheDrawerMenuAndToolbar()
        {
            var activity = AppHost.MainActivity();

            var toggle = new DynamicActionBarDrawerToggle(activity, "Menu", option => { });

            Assert.NotNull(activity.SupportActionBar);
            Assert.NotNull(activity.FindViewById<DrawerLayout>(Resource.Id.drawer_layout));
            Assert.NotNull(activity.FindViewById<ExpandableListView>(Resource.Id.expandableMenuItems));
            Assert.NotNull(activity.FindViewById<LockableScrollView>(Resource.Id.main_layout_scroll));
            Assert.NotNull(activity.FindViewById(Resource.Id.content_frame));
            Assert.True(toggle.UpdateCurrentTitle("Orders"));
        }

        [Fact]
        public void AlertDialogShowsItsTextsAndRunsTheTappedButtonsAction()
        {
            var activity = AppHost.MainActivity();
            var tapped = false;

            var dialog = new ThemedDialogBuilder(activity)
                .Alert("Delete", "Delete the order?")
                .SetPositiveButton("Yes", () => tapped = true)
                .Display(null);

            Assert.True(dialog.IsShowing);
            Assert.Equal("Delete", dialog.FindViewById<TextView>(Resource.Id.dialogHeader).Text);
            Assert.Equal("Delete the order?", dialog.FindViewById<TextView>(Resource.Id.dialogMessage).Text);
            Assert.Equal(ViewStates.Invisible, dialog.FindViewById<Button>(Resource.Id.dialogNegativeButton).Visibility);

            dialog.FindViewById<Button>(Resource.Id.dialogPositiveButton).PerformClick();

            Assert.True(tapped);
            Assert.False(dialog.IsShowing);
        }

        [Fact]
        public void ProgressDialogShowsItsMessageUntilCancelled()
        {
            var activity = AppHost.MainActivity();

            var progress = new ThemedDialogBuilder(activity).Progress("Loading application");
            Dialog dialog = progress.Display();

            Assert.True(dialog.IsShowing);
            Assert.Equal("Loading application", dialog.FindViewById<TextView>(Resource.Id.dialogMessage).Text);
            Assert.NotNull(dialog.FindViewById<ProgressBar>(Resource.Id.dialogSpinner));

            progress.Cancel();

            Assert.False(dialog.IsShowing);
        }
    }
}
