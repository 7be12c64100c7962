// Stand-in for AndroidX.AppCompat.App (Xamarin.AndroidX): AppCompatActivity with its support action bar, ActionBar, and the drawer toggle of the navigation drawer.
using System;
using Android.Runtime;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity()
        {
        }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual ActionBar SupportActionBar { get; private set; }

        public virtual void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
    }

    /// <summary>The action bar, shown in the toolbar given to SetSupportActionBar.</summary>
    public partial class ActionBar : Java.Lang.Object
    {
        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            Toolbar = toolbar;
        }

        public AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }

        public virtual string Title
        {
            get => Toolbar.Title;
            set => Toolbar.Title = value;
        }

        public virtual Java.Lang.ICharSequence TitleFormatted
        {
            get => Toolbar.TitleFormatted;
            set => Toolbar.TitleFormatted = value;
        }

        public bool DisplayShowHomeEnabled { get; private set; } = true;

        public bool DisplayHomeAsUpEnabled { get; private set; }

        public bool HomeButtonEnabled { get; private set; }

        public Android.Graphics.Drawables.Drawable Background { get; private set; }

        public virtual void SetDisplayShowHomeEnabled(bool showHome) => DisplayShowHomeEnabled = showHome;

        public virtual void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;

        public virtual void SetHomeButtonEnabled(bool enabled) => HomeButtonEnabled = enabled;

        public virtual void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) => Background = d;
    }

    /// <summary>Ties the drawer to the action bar's home button and turns the drawer arrow as the drawer slides.</summary>
    public partial class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        /// <summary>android.R.id.home, the id of the action bar's home item.</summary>
        private const int HomeItemId = 16908332;

        private readonly AndroidX.DrawerLayout.Widget.DrawerLayout _drawerLayout;

        public ActionBarDrawerToggle(Android.App.Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            _drawerLayout = drawerLayout;
            DrawerArrowDrawable = new AndroidX.AppCompat.Graphics.Drawable.DrawerArrowDrawable(activity);
        }

        protected ActionBarDrawerToggle(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AndroidX.AppCompat.Graphics.Drawable.DrawerArrowDrawable DrawerArrowDrawable { get; }

        public virtual bool DrawerIndicatorEnabled { get; set; } = true;

        public virtual void SyncState() => DrawerArrowDrawable.Progress = _drawerLayout != null && _drawerLayout.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start) ? 1 : 0;

        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) => SyncState();

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item == null || item.ItemId != HomeItemId || !DrawerIndicatorEnabled || _drawerLayout == null)
            {
                return false;
            }

            if (_drawerLayout.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start))
            {
                _drawerLayout.CloseDrawer(AndroidX.Core.View.GravityCompat.Start);
            }
            else
            {
                _drawerLayout.OpenDrawer(AndroidX.Core.View.GravityCompat.Start);
            }

            return true;
        }

        public virtual void OnDrawerSlide(View drawerView, float slideOffset) => DrawerArrowDrawable.Progress = Math.Min(1f, Math.Max(0f, slideOffset));

        public virtual void OnDrawerOpened(View drawerView) => DrawerArrowDrawable.Progress = 1;

        public virtual void OnDrawerClosed(View drawerView) => DrawerArrowDrawable.Progress = 0;
    }
}
