// Stand-in for AndroidX.ViewPager.Widget (Xamarin.AndroidX): ViewPager holding its adapter's pages as children, and its change listeners.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public partial class ViewPager : ViewGroup
    {
        private readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        private readonly List<Java.Lang.Object> _pages = new List<Java.Lang.Object>();
        private PagerAdapter _adapter;

        public ViewPager(Context context) : base(context)
        {
        }

        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                DestroyPages();
                _adapter?.Detach(this);
                _adapter = value;
                _adapter?.Attach(this);
                Populate();
            }
        }

        public virtual int OffscreenPageLimit { get; set; } = 1;

        public virtual void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);

        internal void DataSetChanged()
        {
            for (var i = _pages.Count - 1; i >= 0; i--)
            {
                if (_adapter.GetItemPosition(_pages[i]) == PagerAdapter.PositionNone)
                {
                    _adapter.DestroyItem(this, i, _pages[i]);
                }
            }

            _pages.Clear();
            Populate();
        }

        private void Populate()
        {
            if (_adapter == null)
            {
                return;
            }

            for (var position = 0; position < _adapter.Count; position++)
            {
                _pages.Add(_adapter.InstantiateItem(this, position));
            }
        }

        private void DestroyPages()
        {
            for (var i = 0; i < _pages.Count; i++)
            {
                _adapter.DestroyItem(this, i, _pages[i]);
            }

            _pages.Clear();
        }

        public partial interface IOnPageChangeListener : IJavaObject
        {
        }

        public partial class SimpleOnPageChangeListener : Java.Lang.Object, IOnPageChangeListener
        {
            public SimpleOnPageChangeListener()
            {
            }

            public virtual void OnPageSelected(int position)
            {
            }
        }

        /// <summary>Layout parameters of a page. At merge this derives from ViewGroup.LayoutParams, whose Width and Height it then uses.</summary>
        public partial class LayoutParams : Android.Views.ViewGroup.LayoutParams
        {
            public LayoutParams() : base(MatchParent, MatchParent)
            {
            }
        }
    }

    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        private readonly List<ViewPager> _pagers = new List<ViewPager>();

        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.Exception("Required method InstantiateItem was not overridden");

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new Java.Lang.Exception("Required method DestroyItem was not overridden");

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual void NotifyDataSetChanged()
        {
            foreach (var pager in _pagers.ToArray())
            {
                pager.DataSetChanged();
            }
        }

        internal void Attach(ViewPager pager) => _pagers.Add(pager);

        internal void Detach(ViewPager pager) => _pagers.Remove(pager);
    }
}
