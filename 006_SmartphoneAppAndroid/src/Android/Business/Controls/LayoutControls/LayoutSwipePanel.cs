/*
 * Builds a vertical container that holds a ViewPager2, fed by a SwipePagerAdapter, with a row of
 * dot indicators below it. When the context is an enabled IViewCache and the control has an id,
 * the whole tree is reused from that cache. Page selections from the pager callback and
 * data-source changes from the adapter both go to RefreshIndicator. RefreshIndicator recolors the
 * existing dots when their count still matches the adapter and rebuilds the row otherwise. It does
 * nothing until CreateView has assigned both the adapter and the indicator layout fields.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager2.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Adapters;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework.Logging;
using System;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutSwipePanel : SimpleLayoutWrapper<LayoutSwipePanelDefinition, View>, ILayoutRefreshable
    {
        private Context _context;
        private TextView _labelMain;
        private  LinearLayout _dotindicatorLayout;
        private GradientDrawable _selectedDot;
        private GradientDrawable _defaultDot;
        private  ItemTouchHelper _itemTouchHelper;
        private  SwipePagerAdapter _pagerAdapter;

        public LayoutSwipePanel(LayoutSwipePanelDefinition control, GravityFlags parentGravity) : base(control, parentGravity, 0, false)
        {
        }

        protected override View CreateView(Context c)
        {
            LayoutSwipePanelDefinition ctl = this.Control;
            DynamicFormViewModelShared viewModel = this.ViewModel;
            _context = c;
            var controlIdObject = this.ControlIdObject;
            // Caching is used only when three things hold: there is a control id, the context
            // implements IViewCache, and that cache is enabled. Otherwise viewCache stays null,
            // and every call builds fresh views without storing them.
            var cache = c as IViewCache; var viewCache = (controlIdObject != null && cache != null && cache.Enabled) ? cache : null;

            // These two drawables are shared by every dot image. Indicator updates only swap an
            // image between them and never create new drawables.
            this._selectedDot = UIHelper.CreateValidationIndicator(c, ThemeProvider.ButtonColor, c.ConvertToPixels(16.0f), true);
            this._defaultDot = UIHelper.CreateValidationIndicator(c, ThemeProvider.ButtonColor, null);

            LinearLayout layoutMain;
            ViewPager2 viewPager2;

            // The "as" cast turns a cache entry of any other type into null, so such an entry
            // leads to a full rebuild.
            CachedViews cachedViews = viewCache?.Get(controlIdObject) as CachedViews;
            if (cachedViews == null)
            {
                layoutMain = new LinearLayout(c)
                {
                    Orientation = Orientation.Vertical,
                    Tag = ctl?.ControlName,
                };

                

                LinearLayout.LayoutParams layoutMainParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                layoutMainParameters.Gravity = GravityFlags.Center;

                // This value goes straight into SetMargins and SetPadding, so it is raw pixels.
                // The dot sizes below are converted from dp instead.
                int mainMargin = 10;
                layoutMainParameters.SetMargins(mainMargin, mainMargin, mainMargin, mainMargin);

                layoutMain.LayoutParameters = layoutMainParameters;

                viewPager2 = new ViewPager2(c);
                ViewGroup.LayoutParams lp = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                viewPager2.LayoutParameters = lp;

                // DataSourceChanged is passed to the adapter so that a change in its data redraws
                // the indicator row with the adapter's selected index.
                _pagerAdapter = new SwipePagerAdapter(ctl, ctl.Layout, viewModel, DataSourceChanged);

                viewPager2.Adapter = _pagerAdapter;

                // The callback turns ViewPager2's OnPageSelected into the PageChanged event, which
                // keeps the highlighted dot in step with swiping.
                PageCallBack callback = new PageCallBack();
                callback.PageChanged += this.PageChanged;
                viewPager2.RegisterOnPageChangeCallback(callback);

                layoutMain.AddView(viewPager2);

                layoutMain.SetPadding(mainMargin, mainMargin, mainMargin, mainMargin);

                layoutMain.SetGravity(GravityFlags.Center);

                _dotindicatorLayout = new LinearLayout(c);
                LinearLayout.LayoutParams dotParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                dotParams.Gravity = GravityFlags.Center;
                _dotindicatorLayout.LayoutParameters = dotParams;

                layoutMain.AddView(_dotindicatorLayout);

                // This runs only after _pagerAdapter and _dotindicatorLayout are both assigned,
                // because RefreshIndicator returns early while either is null.
                _pagerAdapter.FireDataSourceChange();
            }
            else
            {
                // Cached views may still be attached to the previous screen's hierarchy. The
                // layout is detached from its old parent so it can be added again, since Android
                // rejects adding a view that already has a parent.
                layoutMain = cachedViews.Layout;
                viewPager2 = cachedViews.ViewPager;
                _dotindicatorLayout = cachedViews.DotIndicatorLayout;
                _itemTouchHelper = cachedViews.ItemTouchHelper;

                (layoutMain.Parent as ViewGroup)?.RemoveView(layoutMain);
            }

            // update the cache of existing views.
            if (cachedViews == null && viewCache != null)
            {
                cachedViews = new CachedViews() { Layout = layoutMain, ViewPager = viewPager2, DotIndicatorLayout = _dotindicatorLayout, ItemTouchHelper = _itemTouchHelper };
                viewCache.Add(controlIdObject, cachedViews);
            }

            return layoutMain;
        }

        private  void PageChanged(object sender, SwipePageEventArgs e)
        {
            RefreshIndicator(e.SelectedPage);
        }

        private  void DataSourceChanged(object sender, SwipePagerEventArgs e)
        {
            RefreshIndicator(e.SelectedIndex);
        }

        /// <summary>
        /// If the dot count equals the adapter count, only the images are swapped. For example,
        /// with 3 pages, 3 dots and selected 1, dot 1 gets _selectedDot and dots 0 and 2 get
        /// _defaultDot. If the adapter goes to 4 pages, the row is cleared and rebuilt. A selected
        /// value outside 0..count-1 leaves every dot on the default image.
        /// </summary>
        private  void RefreshIndicator(int selected)
        {
            if (_dotindicatorLayout == null || _pagerAdapter == null)
            {
                return;
            }

            int count = _pagerAdapter.ItemCount;
            if (count == _dotindicatorLayout.ChildCount)
            {
                for (int i = 0; i < count; i++)
                {
                    View content = _dotindicatorLayout.GetChildAt(i);

                    // In a rebuilt row, the selected dot is wrapped in a LinearLayout while the
                    // other dots are bare ImageViews. This step unwraps the first shape so both
                    // can be recolored.
                    if (content is ViewGroup contentParent)
                    {
                        content = contentParent.GetChildAt(0);
                    }

                    if (content is ImageView contentAsImageView)
                    {
                        contentAsImageView.SetImageDrawable((i == selected) ? _selectedDot : _defaultDot);
                    }
                }

                return;
            }

            _dotindicatorLayout.RemoveAllViews();;
            for (int i = 0; i < count; i++)
            {
                if (i == selected)
                {
                    View line = CreateDot(_selectedDot);
                    LinearLayout childLayout = new LinearLayout(_context) { LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent), Tag = "imageviewlayout" };
                    childLayout.AddView(line);
                    _dotindicatorLayout.AddView(childLayout);
                } else
                {
                    View line = CreateDot(_defaultDot);
                    _dotindicatorLayout.AddView(line);
                }
            }

            invalidateRecursive(_dotindicatorLayout);
        }

        /// <summary>
        /// This goes through the direct children only and calls RequestLayout on the first child
        /// that is a ViewGroup, then stops. In a rebuilt row, that child is the wrapper around the
        /// selected dot.
        /// </summary>
        public  void invalidateRecursive(ViewGroup layout)
        {
            int childcount = layout.ChildCount;
            for (int i = 0; i < childcount; i++)
            {
                View childAt = layout.GetChildAt(i);
                if (childAt is ViewGroup)
                {
                    childAt.RequestLayout();
                    break;
                }
            }
        }

        /// <summary>
        /// Refresh does no work. The indicators update only through the page-change and data-source
        /// callbacks.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Each dot is a 15dp square with 10dp margins on all sides. FitXy stretches the drawable
        /// to fill that square.
        /// </summary>
        private  View CreateDot(Drawable drawable)
        {
            ImageView content = new ImageView(_context);
            content.SetImageDrawable(drawable);
            content.LayoutParameters = new LinearLayout.LayoutParams(_context.ConvertToPixels(15.0f), _context.ConvertToPixels(15.0f)) { TopMargin = _context.ConvertToPixels(10.0f), RightMargin = _context.ConvertToPixels(10.0f), LeftMargin = _context.ConvertToPixels(10.0f), BottomMargin = _context.ConvertToPixels(10.0f) };
            content.SetScaleType(ImageView.ScaleType.FitXy);
            content.SetAdjustViewBounds(true);
                        

            return content;
        }

        /// <summary>
        /// Holds the views to reattach on a later CreateView with the same control id. The adapter
        /// is not part of it.
        /// </summary>
        private class CachedViews
        {
            public ViewPager2 ViewPager;
            public LinearLayout Layout;
            public  LinearLayout DotIndicatorLayout;
            
            public ItemTouchHelper ItemTouchHelper;
        }

        /// <summary>
        /// Raises PageChanged with the new position before running the base OnPageSelected.
        /// </summary>
        private class PageCallBack : ViewPager2.OnPageChangeCallback
        {
            public EventHandler<SwipePageEventArgs> PageChanged { get; set; }

            public override void OnPageSelected(int position)
            {
                PageChanged?.Invoke(this, new SwipePageEventArgs() { SelectedPage =position });
                base.OnPageSelected(position);
            }
        }

        private class SwipePageEventArgs : EventArgs
        {
            public int SelectedPage { get; set; }
        }
    }
}
