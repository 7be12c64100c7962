/*
 * A vertical layout with a WrapContentHeightViewPager above a SlideInstanceView indicator, both
 * full width and wrapping their height. A private page-change listener forwards each selected page
 * position to the indicator through an event. Callers use ChildUpdated after page content changes
 * and SetIndicatorAsModified to flag a page on the indicator.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Smartphone.App.Android.UI.Widget
{
    public class PagerViewWithIndicatorView : LinearLayout
    {
        private WrapContentHeightViewPager _viewPager;
        private SlideInstanceView _slideSelectedIndicator;

        public PagerViewWithIndicatorView(Context context, PagerAdapter adapter) : base(context)
        {
            Orientation = Orientation.Vertical;
            LayoutParameters = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            
            _viewPager = new WrapContentHeightViewPager(context)
            {
                LayoutParameters = new ViewPager.LayoutParams
                {
                    Height = ViewGroup.LayoutParams.WrapContent,
                    Width = ViewGroup.LayoutParams.MatchParent
                },
                Adapter = adapter
            };

            var pageChangedListener = new PageChangeListener();
            pageChangedListener.OnPageSelectedChanged += OnPageSelectedChanged;
            _viewPager.AddOnPageChangeListener(pageChangedListener);
            AddView(_viewPager);

            // The indicator is built with the adapter's page count as it is at construction time.
            _slideSelectedIndicator = new SlideInstanceView(context, adapter.Count, 0)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            AddView(_slideSelectedIndicator);
        }

        /// <summary>
        /// Tells the pager's adapter its data changed and redraws the indicator. This does not pass
        /// a new page count to the indicator.
        /// </summary>
        public void ChildUpdated()
        {
            _viewPager.Adapter.NotifyDataSetChanged();
            _slideSelectedIndicator.Invalidate();
        }

        public void SetIndicatorAsModified(int position)
        {
            _slideSelectedIndicator.SetModified(position);
        }

        private void OnPageSelectedChanged(object sender, PageChangedArgs e)
        {
            _slideSelectedIndicator.SetSelected(e.SelectedPagePosition);
        }

        private class PageChangeListener : ViewPager.SimpleOnPageChangeListener
        {
            public event EventHandler<PageChangedArgs> OnPageSelectedChanged;

            /// <summary>
            /// Raises the event before the base handler runs.
            /// </summary>
            public override void OnPageSelected(int position)
            {
                OnPageSelectedChanged?.Invoke(this, new PageChangedArgs(position));
                base.OnPageSelected(position);
            }
        }

        /// <summary>
        /// Carries the selected page position from the listener to the enclosing view.
        /// </summary>
        private class PageChangedArgs : EventArgs
        {
            public PageChangedArgs(int selectedPagePosition)
            {
                SelectedPagePosition = selectedPagePosition;
            }

            public int SelectedPagePosition { get; private set; }
        }
    }
}
