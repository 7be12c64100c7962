// Stand-in for AndroidX.ViewPager2.Widget (Xamarin.AndroidX): ViewPager2 showing a RecyclerView adapter's items as pages, with page-change callbacks.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace AndroidX.ViewPager2.Widget
{
    public sealed partial class ViewPager2 : Android.Views.ViewGroup
    {
        private readonly List<OnPageChangeCallback> _callbacks = new List<OnPageChangeCallback>();
        private readonly AndroidX.RecyclerView.Widget.RecyclerView _pages;

        public ViewPager2(Context context) : this(context, null)
        {
        }

        public ViewPager2(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _pages = new AndroidX.RecyclerView.Widget.RecyclerView(context);
            _pages.SetLayoutManager(new LinearLayoutManager(context, LinearLayoutManager.Horizontal, false));
            AddView(_pages);
        }

        public AndroidX.RecyclerView.Widget.RecyclerView.Adapter Adapter
        {
            get => _pages.GetAdapter();
            set => _pages.SetAdapter(value);
        }

        public void RegisterOnPageChangeCallback(OnPageChangeCallback callback) => _callbacks.Add(callback);

        public abstract partial class OnPageChangeCallback : Java.Lang.Object
        {
            protected OnPageChangeCallback()
            {
            }

            protected OnPageChangeCallback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public virtual void OnPageSelected(int position)
            {
            }
        }
    }
}
