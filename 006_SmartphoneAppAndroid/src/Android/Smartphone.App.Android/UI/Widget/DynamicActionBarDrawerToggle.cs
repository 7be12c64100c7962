/*
 * Wires an ExpandableListView inside the activity's DrawerLayout as a navigation menu and keeps
 * the support action bar in step with it. The constructor looks up the drawer and list, registers
 * itself as the drawer listener, installs the toolbar and adjusts margins by SDK level;
 * SetMenuOptions then supplies the adapter and click handlers. Clicking a leaf option stores a
 * callback and closes the drawer, and OnDrawerClosed runs that callback, so a selection only takes
 * effect once the close finishes. The slide, open and close overrides share _isOpen and
 * _currentTitle to cross-fade between the page title and DrawTitleText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Activities;
using Smartphone.App.Android.UI.Adapters;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.UI.Widget;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Graphics.Drawables;
using Smartphone.App.Android.Business.Controls;
using Android.OS;
using AndroidX.AppCompat.Widget;

namespace Smartphone.App.Android.UI.Widget
{
    public class DynamicActionBarDrawerToggle : ActionBarDrawerToggle, IDisposableControl
    {
        /// <summary>
        /// Re-read from ThemeProvider on each UpdateCurrentTitle, so it follows theme changes
        /// instead of staying fixed at construction.
        /// </summary>
        private Color _actionBarColor;
        private readonly Color _drawColor;
        private readonly Action<DynamicMenuOption> _menuSelectedCallback;
        private readonly ActionBar _actionBar;
        private readonly ExpandableListView _listView;
        /// <summary>
        /// Pending menu selection set by the click handlers, then run and cleared in
        /// OnDrawerClosed; guarded by _closedActionLock, and a second click before the close
        /// replaces the first.
        /// </summary>
        private Action _closedAction;
        private readonly object _closedActionLock = new object();
        private readonly DrawerLayout _drawLayout;
        /// <summary>
        /// True between OnDrawerOpened and OnDrawerClosed; decides which title OnDrawerSlide fades
        /// and whether the adapter refresh and padding apply.
        /// </summary>
        private bool _isOpen;
        /// <summary>
        /// Title of the current page, put back when the drawer closes; OnDrawerClosed sets it to
        /// null after restoring it.
        /// </summary>
        private string _currentTitle;
        public string DrawTitleText { get; set; }
        private bool _disposed;

        protected DynamicActionBarDrawerToggle(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The two zero arguments are the open and close description resources passed to
        /// ActionBarDrawerToggle. The activity must be a MainActivity, since the layout lookups and
        /// SetSupportActionBar cast to it.
        /// </summary>
        public DynamicActionBarDrawerToggle(AppCompatActivity activity, string drawTitleText, Action<DynamicMenuOption> menuClickAction)
            : base(activity,
                activity.FindViewById<DrawerLayout>(Resource.Id.drawer_layout), 0, 0)
        {
            DrawTitleText = drawTitleText;
            _actionBarColor = ThemeProvider.HeaderBarBackgroundColor;
            _drawColor = ThemeProvider.MenuDrawerColor;
            _menuSelectedCallback = menuClickAction;
            _listView = activity.FindViewById<ExpandableListView>(Resource.Id.expandableMenuItems);
            _listView.SetGroupIndicator(null);
            _listView.SetBackgroundColor(_drawColor);
            _drawLayout = activity.FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            // Starts with the drawer closed, so the first OnDrawerSlide sees _isOpen as false.
            _drawLayout.CloseDrawer(_listView);
            _drawLayout.SetDrawerListener(this);

            var toolbar = ((MainActivity)activity).FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.mainToolbar);
            // On SDK levels above 19 the drawer keeps no top margin and the scroll view is moved
            // 60 units (through ConvertToPixels) below the toolbar; on older levels the menu list
            // is instead pulled up by the same amount.
            if ((int)Build.VERSION.SdkInt > 19) // Android KitKat 4.4 above
            {
                var layoutParams =
                        ((MainActivity)activity).FindViewById<DrawerLayout>(Resource.Id.drawer_layout).LayoutParameters as
                            ViewGroup.MarginLayoutParams;
                if (layoutParams != null)
                {
                    layoutParams.TopMargin = 0;
                }
                var scrollview = ((MainActivity)activity).FindViewById<LockableScrollView>(Resource.Id.scrollView1);
                var layoutParams2 = scrollview.LayoutParameters as ViewGroup.MarginLayoutParams;
                if (layoutParams2 != null)
                {
                    layoutParams2.TopMargin = scrollview.Context.ConvertToPixels(60);
                }
            }
            else
            {
                var exlistView = ((MainActivity)activity).FindViewById<ExpandableListView>(Resource.Id.expandableMenuItems);
                var exparams =
                        exlistView.LayoutParameters as
                            ViewGroup.MarginLayoutParams;
                if (exparams != null)
                {
                    exparams.TopMargin = exlistView.Context.ConvertToPixels(-60);
                }
            }

            ((MainActivity)activity).SetSupportActionBar(toolbar);
            // SupportActionBar returns the toolbar installed by the preceding SetSupportActionBar
            // call; the null-conditional calls skip styling when there is none.
            _actionBar = activity.SupportActionBar;
            _actionBar?.SetDisplayHomeAsUpEnabled(true);
            _actionBar?.SetHomeButtonEnabled(true);
            _actionBar?.SetBackgroundDrawable(new ColorDrawable(_actionBarColor));
        }

        /// <summary>
        /// Returns true only when the title differs from the last stored one; whether or not it
        /// does, the title, background color and drawer arrow color are reapplied from
        /// ThemeProvider.
        /// </summary>
        public bool UpdateCurrentTitle(string currentTitle)
        {
            var result = _currentTitle != currentTitle;
            _currentTitle = currentTitle;
            if (_actionBar != null)
            {
                _actionBar.TitleFormatted = currentTitle.ToTitleCharSequence();

                _actionBarColor = ThemeProvider.HeaderBarBackgroundColor;
                _actionBar?.SetBackgroundDrawable(new ColorDrawable(_actionBarColor));

                DrawerArrowDrawable.Color = (int)ThemeProvider.HeaderMenuIconColor;
            }
            return result;
        }

        public override void OnDrawerSlide(View drawerView, float slideOffset)
        {
            // slider measures progress away from the current state: closed and opening at offset
            // 0.25 gives 0.25, and open and closing at offset 0.75 also gives 0.25. The title then
            // gets 255 * (1 - slider), 191 in both cases, falling to 0 as the move completes.
            var slider = _isOpen ? 1.0f - slideOffset : slideOffset;

            if (!_isOpen)
            {
                // Invalidates the adapter once per opening; _reload blocks repeats on later slide
                // events until OnDrawerClosed clears it.
                if (!_reload && _listView?.ExpandableListAdapter != null)
                {
                    ((PelsaroExpandableListAdapter)_listView.ExpandableListAdapter).NotifyDataSetInvalidated();
                    _reload = true;
                }
                
            }
            
            if (_actionBar != null)
            {
                // While closed, falls back to the action bar's own title if no page title has been
                // stored.
                var title = _isOpen ? DrawTitleText : _currentTitle ?? _actionBar.Title;
                var c = title.ToTitleCharSequence((int)(255 * (1.0f - slider)));
                _actionBar.TitleFormatted = c;
            }
            if (!_isOpen)
            {
                // A top padding of 60 units keeps the drawer content below the toolbar while it
                // slides open.
                var px = drawerView.Context.ConvertToPixels(60);
                drawerView.SetPadding(0, px, 0, 0);
            }
            base.OnDrawerSlide(drawerView, slideOffset);
        }

        public override void OnDrawerOpened(View drawerView)
        {
            // Saves whatever title is showing so OnDrawerClosed can restore it, then shows
            // DrawTitleText.
            _currentTitle = _actionBar.Title;
            _actionBar.TitleFormatted = DrawTitleText.ToTitleCharSequence();
            _isOpen = true;
            base.OnDrawerOpened(drawerView);
        }

        public override void OnDrawerClosed(View drawerView)
        {
            _reload = false;
            if (!string.IsNullOrEmpty(_currentTitle))
            {
                _actionBar.TitleFormatted = _currentTitle.ToTitleCharSequence();
                _currentTitle = null;
            }
            // Collapses every group so the menu reopens in its compact state.
            if (_listView?.ExpandableListAdapter != null)
            {
                for (var i = 0; i < _listView.ExpandableListAdapter.GroupCount; i++)
                {
                    _listView.CollapseGroup(i);
                }
            }
            // The pending selection runs only here, after the drawer has closed, and is cleared so
            // it fires once.
            lock (_closedActionLock)
            {
                if (_closedAction != null)
                {
                    _closedAction();
                    _closedAction = null;
                }
            }
            _isOpen = false;
            base.OnDrawerClosed(drawerView);
        }

        public void SetMenuOptions(IEnumerable<DynamicMenuOption> menuOptions)
        {
            // Handlers are detached before being reattached so repeated calls never subscribe them
            // twice. The options are copied into a list for a new adapter that replaces any
            // previous one.
            _listView.ChildClick -= drawer_ChildClick;
            _listView.GroupClick -= drawer_ItemClick;
            var adapter = new PelsaroExpandableListAdapter(_listView.Context, menuOptions.ToList());
            _listView.SetAdapter(adapter);
            _listView.GroupClick += drawer_ItemClick;
            _listView.ChildClick += drawer_ChildClick;
            adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Set on the first slide of an opening drawer and reset on close; see OnDrawerSlide.
        /// </summary>
        private bool _reload;
        /// <summary>
        /// The group position is used as an index into the options whose ParentItem is empty, in
        /// list order. Parent options toggle their group; any other option becomes the pending
        /// callback and the drawer is closed so OnDrawerClosed can run it.
        /// </summary>
        private void drawer_ItemClick(object sender, ExpandableListView.GroupClickEventArgs e)
        {
            var listAdapter = _listView.ExpandableListAdapter as PelsaroExpandableListAdapter;
            var menu = listAdapter?.Options.Where(o => string.IsNullOrEmpty(o.ParentItem)).ElementAt(e.GroupPosition);
            if (menu != null)
            {
                if (menu.IsParent)
                {
                    if (_listView.IsGroupExpanded(e.GroupPosition))
                    {
                        _listView.CollapseGroup(e.GroupPosition);
                    }
                    else
                    {
                        _listView.ExpandGroup(e.GroupPosition);
                    }
                }
                else
                {
                    lock (_closedActionLock)
                    {
                        _closedAction = () =>
                            {
                                _menuSelectedCallback(menu);
                            };
                    }

                    _drawLayout.CloseDrawer(_listView);
                }

            }
        }
        private void drawer_ChildClick(object sender, ExpandableListView.ChildClickEventArgs e)
        {
            var listAdapter = _listView.ExpandableListAdapter as PelsaroExpandableListAdapter;
            var parent = listAdapter?.Options.Where(o => string.IsNullOrEmpty(o.ParentItem)).ElementAt(e.GroupPosition);
            // The child is looked up among options whose ParentItem equals the clicked group's
            // OptionId, indexed by child position; for example, group 1 with child 0 picks the
            // first option under the second top-level option.
            var menu = listAdapter?.Options.Where(o => !string.IsNullOrEmpty(o.ParentItem) && o.ParentItem == parent.OptionId).ElementAt(e.ChildPosition);
            if (menu != null)
            {
                lock (_closedActionLock)
                {
                    _closedAction = () =>
                    {
                        _menuSelectedCallback(menu);
                    };
                }

                _drawLayout.CloseDrawer(_listView);
            }
        }

        /// <summary>
        /// Checks the drawer at the start edge, the same one CloseDrawerOnBack closes.
        /// </summary>
        public bool IsDrawerOpen() => _drawLayout.IsDrawerOpen(GravityCompat.Start);

        public void CloseDrawerOnBack()
        {
            if (IsDrawerOpen())
            {
                _drawLayout.CloseDrawer(GravityCompat.Start);
            }
        }

        /// <summary>
        /// Detaches the list handlers after base disposal and marks IsDisposed for
        /// IDisposableControl callers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _disposed = true;
            _listView.ChildClick -= drawer_ChildClick;
            _listView.GroupClick -= drawer_ItemClick;

        }

        public bool IsDisposed => _disposed;
    }
}
