/*
 * View pager whose height follows its tallest page instead of filling the parent. Setting an
 * adapter keeps all its pages attached. OnMeasure then measures every child and uses the largest
 * resulting height.
 */
#region paket

using Android.Content;
using Android.Views;
using System;
using AndroidX.ViewPager.Widget;

#endregion paket

namespace Smartphone.App.Android.UI.Widget
{
    public class WrapContentHeightViewPager : ViewPager
    {
        public WrapContentHeightViewPager(Context context) : base(context)
        {
        }

        public override PagerAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                base.Adapter = value;
                if (value != null)
                {
                    // Keeping every page offscreen makes every page a child during measurement, so
                    // the tallest page is counted even when it is not next to the current one.
                    OffscreenPageLimit = value.Count;
                }
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            int height = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                View child = GetChildAt(i);
                // Children are measured with the pager's own specs before their heights are read.
                child.Measure(widthMeasureSpec, heightMeasureSpec);
                int h = MeasureHeight(heightMeasureSpec, child);
                if (h > height) height = h;
            }
            // With no children, the height is 0.
            SetMeasuredDimension(MeasuredWidth, height);
        }

        private int MeasureHeight(int measureSpec, View view)
        {
            int result = 0;
            var specMode = MeasureSpec.GetMode(measureSpec);
            int specSize = MeasureSpec.GetSize(measureSpec);

            // Exact specs return the spec size. Otherwise the child's height is used, capped for
            // at-most specs: at-most 500 with a 600-pixel child gives 500, and with a 320-pixel
            // child gives 320.
            if ((int) specMode == (int) MeasureSpecMode.Exactly)
            {
                result = specSize;
            }
            else
            {
                if (view != null)
                    result = view.MeasuredHeight;
                if ((int) specMode == (int) MeasureSpecMode.AtMost)
                    result = Math.Min(result, specSize);
            }
            return result;
        }
    }
}
