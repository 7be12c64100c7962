// Stand-in for the Android adapter views (Mono.Android): adapters, AdapterView, ListView, ExpandableListView, Spinner; members the app and the bindings call only.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Database;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public partial interface IAdapter : IJavaObject
    {
        int Count { get; }

        int ViewTypeCount { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        int GetItemViewType(int position);

        View GetView(int position, View convertView, ViewGroup parent);

        void RegisterDataSetObserver(DataSetObserver observer);

        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public partial interface IListAdapter : IAdapter
    {
    }

    public partial interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    /// <summary>The usual base of adapters; NotifyDataSetChanged tells the views that show it.</summary>
    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }

        public virtual int ViewTypeCount => 1;

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public virtual int GetItemViewType(int position) => 0;

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public void RegisterDataSetObserver(DataSetObserver observer) => _observers.Add(observer);

        public void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);

        public virtual void NotifyDataSetChanged() => _observers.ToList().ForEach(observer => observer.OnChanged());
    }

    public abstract partial class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }

    /// <summary>
    /// A view whose children come from an adapter: it builds one child a position (no recycling) when the adapter is set or
    /// its data changes. PerformItemClick is how a tap on a row reaches it.
    /// </summary>
    public abstract partial class AdapterView : Android.Views.ViewGroup
    {
        private IAdapter _adapter;

        private readonly Observer _observer;

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _observer = new Observer(this);
        }

        protected AdapterView(Android.Content.Context context) : base(context)
        {
            _observer = new Observer(this);
        }

        protected AdapterView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            _observer = new Observer(this);
        }

        public const int InvalidPosition = -1;

        public virtual IAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter?.UnregisterDataSetObserver(_observer);
                _adapter = value;
                _adapter?.RegisterDataSetObserver(_observer);
                OnDataChanged();
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
            {
                return false;
            }
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        /// <summary>Rebuilds the children from the adapter.</summary>
        protected virtual void OnDataChanged()
        {
            RemoveAllViews();
            if (_adapter == null)
            {
                return;
            }
            for (int i = 0; i < _adapter.Count; i++)
            {
                var child = _adapter.GetView(i, null, this);
                if (child != null)
                {
                    if (child.Parent is ViewGroup parent)
                    {
                        parent.RemoveView(child);
                    }
                    AddView(child);
                }
            }
        }

        protected void OnItemSelected(View view, int position, long id) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));

        protected void OnNothingSelected() => NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));

        private sealed class Observer : DataSetObserver
        {
            private readonly AdapterView _view;

            public Observer(AdapterView view)
            {
                _view = view;
            }

            public override void OnChanged() => _view.OnDataChanged();

            public override void OnInvalidated() => _view.OnDataChanged();
        }

        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public partial class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public partial class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent)
            {
                Parent = parent;
            }

            public AdapterView Parent { get; }
        }
    }

    public abstract partial class AbsListView : AdapterView
    {
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected AbsListView(Android.Content.Context context) : base(context)
        {
        }

        protected AbsListView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            int top = PaddingTop;
            foreach (var child in Children.Where(c => c.Visibility != ViewStates.Gone))
            {
                child.LayoutTo(PaddingLeft, top, PaddingLeft + child.MeasuredWidth, top + child.MeasuredHeight);
                top += child.MeasuredHeight;
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int width = 0;
            int height = 0;
            foreach (var child in Children.Where(c => c.Visibility != ViewStates.Gone))
            {
                MeasureChild(child, widthMeasureSpec, MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                width = Math.Max(width, child.MeasuredWidth);
                height += child.MeasuredHeight;
            }
            SetMeasuredDimension(ResolveSizeAndState(width + PaddingLeft + PaddingRight, widthMeasureSpec, 0), ResolveSizeAndState(height + PaddingTop + PaddingBottom, heightMeasureSpec, 0));
        }

        public new partial class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    /// <summary>A vertical list: one row a position.</summary>
    public partial class ListView : AbsListView
    {
        public ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ListView(Android.Content.Context context) : base(context)
        {
        }

        public ListView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial interface IExpandableListAdapter : IJavaObject
    {
        int GroupCount { get; }

        int GetChildrenCount(int groupPosition);

        long GetGroupId(int groupPosition);

        long GetChildId(int groupPosition, int childPosition);

        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        void RegisterDataSetObserver(DataSetObserver observer);

        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public abstract partial class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        private readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

        protected BaseExpandableListAdapter()
        {
        }

        protected BaseExpandableListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int GroupCount { get; }

        public abstract bool HasStableIds { get; }

        public abstract int GetChildrenCount(int groupPosition);

        public abstract Java.Lang.Object GetGroup(int groupPosition);

        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);

        public abstract long GetGroupId(int groupPosition);

        public abstract long GetChildId(int groupPosition, int childPosition);

        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        public abstract bool IsChildSelectable(int groupPosition, int childPosition);

        public void RegisterDataSetObserver(DataSetObserver observer) => _observers.Add(observer);

        public void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);

        public virtual void NotifyDataSetChanged() => _observers.ToList().ForEach(observer => observer.OnChanged());

        public virtual void NotifyDataSetInvalidated() => _observers.ToList().ForEach(observer => observer.OnInvalidated());
    }

    /// <summary>
    /// A list of groups that open to show their children. A tap on a row (PerformItemClick) fires GroupClick or ChildClick;
    /// an unhandled group click opens or closes the group.
    /// </summary>
    public partial class ExpandableListView : ListView
    {
        private readonly HashSet<int> _expanded = new HashSet<int>();

        private readonly List<KeyValuePair<int, int>> _rows = new List<KeyValuePair<int, int>>();

        private IExpandableListAdapter _adapter;

        private Observer _observer;

        public ExpandableListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ExpandableListView(Android.Content.Context context) : base(context)
        {
        }

        public ExpandableListView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IExpandableListAdapter ExpandableListAdapter => _adapter;

        public Drawable GroupIndicator { get; private set; }

        public event EventHandler<GroupClickEventArgs> GroupClick;

        public event EventHandler<ChildClickEventArgs> ChildClick;

        public void SetAdapter(IExpandableListAdapter adapter)
        {
            if (_adapter != null)
            {
                _adapter.UnregisterDataSetObserver(_observer);
            }
            _adapter = adapter;
            _observer = _observer ?? new Observer(this);
            _adapter?.RegisterDataSetObserver(_observer);
            Rebuild();
        }

        public void SetGroupIndicator(Drawable groupIndicator) => GroupIndicator = groupIndicator;

        public bool IsGroupExpanded(int groupPosition) => _expanded.Contains(groupPosition);

        public bool ExpandGroup(int groupPosition)
        {
            bool changed = _expanded.Add(groupPosition);
            Rebuild();
            return changed;
        }

        public bool CollapseGroup(int groupPosition)
        {
            bool changed = _expanded.Remove(groupPosition);
            Rebuild();
            return changed;
        }

        public override bool PerformItemClick(View view, int position, long id)
        {
            var row = _rows[position];
            return row.Value < 0 ? PerformGroupClick(row.Key) : PerformChildClick(row.Key, row.Value);
        }

        public bool PerformGroupClick(int groupPosition)
        {
            var view = GetChildAt(_rows.FindIndex(row => row.Key == groupPosition && row.Value < 0));
            var args = new GroupClickEventArgs(true, this, view, groupPosition, _adapter.GetGroupId(groupPosition));
            // as in Xamarin, a handler's args start as handled; with no handler the list expands or collapses the group itself
            GroupClick?.Invoke(this, args);
            if (GroupClick == null || !args.Handled)
            {
                if (IsGroupExpanded(groupPosition))
                {
                    CollapseGroup(groupPosition);
                }
                else
                {
                    ExpandGroup(groupPosition);
                }
            }
            return true;
        }

        public bool PerformChildClick(int groupPosition, int childPosition)
        {
            var view = GetChildAt(_rows.FindIndex(row => row.Key == groupPosition && row.Value == childPosition));
            var args = new ChildClickEventArgs(true, this, view, groupPosition, childPosition, _adapter.GetChildId(groupPosition, childPosition));
            ChildClick?.Invoke(this, args);
            return args.Handled;
        }

        private void Rebuild()
        {
            RemoveAllViews();
            _rows.Clear();
            if (_adapter == null)
            {
                return;
            }
            for (int group = 0; group < _adapter.GroupCount; group++)
            {
                bool expanded = IsGroupExpanded(group);
                Add(_adapter.GetGroupView(group, expanded, null, this), group, -1);
                if (!expanded)
                {
                    continue;
                }
                int count = _adapter.GetChildrenCount(group);
                for (int child = 0; child < count; child++)
                {
                    Add(_adapter.GetChildView(group, child, child == count - 1, null, this), group, child);
                }
            }
        }

        private void Add(View view, int group, int child)
        {
            _rows.Add(new KeyValuePair<int, int>(group, child));
            if (view.Parent is ViewGroup parent)
            {
                parent.RemoveView(view);
            }
            AddView(view);
        }

        private sealed class Observer : DataSetObserver
        {
            private readonly ExpandableListView _view;

            public Observer(ExpandableListView view)
            {
                _view = view;
            }

            public override void OnChanged() => _view.Rebuild();

            public override void OnInvalidated() => _view.Rebuild();
        }

        public partial class GroupClickEventArgs : EventArgs
        {
            public GroupClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, long id)
            {
                Handled = handled;
                Parent = parent;
                ClickedView = clickedView;
                GroupPosition = groupPosition;
                Id = id;
            }

            public bool Handled { get; set; }

            public ExpandableListView Parent { get; }

            public View ClickedView { get; }

            public int GroupPosition { get; }

            public long Id { get; }
        }

        public partial class ChildClickEventArgs : EventArgs
        {
            public ChildClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
            {
                Handled = handled;
                Parent = parent;
                ClickedView = clickedView;
                GroupPosition = groupPosition;
                ChildPosition = childPosition;
                Id = id;
            }

            public bool Handled { get; set; }

            public ExpandableListView Parent { get; }

            public View ClickedView { get; }

            public int GroupPosition { get; }

            public int ChildPosition { get; }

            public long Id { get; }
        }
    }

    public abstract partial class AbsSpinner : AdapterView
    {
        private int _selected = InvalidPosition;

        /// <summary>The selection last reported to ItemSelected / NothingSelected.</summary>
        private int _reported = InvalidPosition;

        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected AbsSpinner(Android.Content.Context context) : base(context)
        {
        }

        public int SelectedItemPosition => _selected;

        public Java.Lang.Object SelectedItem => _selected >= 0 ? Adapter?.GetItem(_selected) : null;

        public View SelectedView => GetChildAt(0);

        /// <summary>Chooses an item: the spinner shows it, and reports it once laid out (when it changed).</summary>
        public virtual void SetSelection(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count)
            {
                return;
            }
            _selected = position;
            ShowSelected();
        }

        /// <summary>As Android, a selection (the first one an adapter brings too) reaches ItemSelected after the layout that shows it.</summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            if (_selected != _reported)
            {
                _reported = _selected;
                Post(() =>
                {
                    if (_selected < 0)
                    {
                        OnNothingSelected();
                    }
                    else
                    {
                        OnItemSelected(SelectedView, _selected, Adapter.GetItemId(_selected));
                    }
                });
            }
        }

        /// <summary>The spinner shows its selected item only (the first when nothing is chosen yet).</summary>
        protected override void OnDataChanged()
        {
            if (Adapter == null || Adapter.Count == 0)
            {
                RemoveAllViews();
                _selected = InvalidPosition;
                return;
            }
            if (_selected >= Adapter.Count || _selected < 0)
            {
                SetSelection(0);
                return;
            }
            ShowSelected();
        }

        private void ShowSelected()
        {
            RemoveAllViews();
            var view = Adapter.GetView(_selected, null, this);
            if (view != null)
            {
                if (view.Parent is ViewGroup parent)
                {
                    parent.RemoveView(view);
                }
                AddView(view);
            }
        }
    }

    /// <summary>A drop-down list; a tap opens it (<see cref="IsPopupShowing"/>), choosing an item is SetSelection.</summary>
    public partial class Spinner : AbsSpinner
    {
        public Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Spinner(Android.Content.Context context) : base(context)
        {
        }

        public bool IsPopupShowing { get; private set; }

        public Drawable PopupBackground { get; private set; }

        public void SetPopupBackgroundDrawable(Drawable background) => PopupBackground = background;

        public override bool PerformClick()
        {
            base.PerformClick();
            IsPopupShowing = Adapter != null;
            return true;
        }

        public override void SetSelection(int position)
        {
            IsPopupShowing = false;
            base.SetSelection(position);
        }
    }
}
