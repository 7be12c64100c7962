// Stand-in for AndroidX.RecyclerView.Widget (Xamarin.AndroidX): RecyclerView showing one child view per adapter item, its adapter, view holders, layout managers, decorations and drag-to-reorder.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView : ViewGroup
    {
        private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        private readonly List<ViewHolder> _holders = new List<ViewHolder>();
        private Adapter _adapter;
        private LayoutManager _layout;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The holders of the items shown, in adapter order.</summary>
        public IReadOnlyList<ViewHolder> Holders => _holders;

        public virtual Adapter GetAdapter() => _adapter;

        public virtual void SetAdapter(Adapter adapter)
        {
            _adapter?.Detach(this);
            _adapter = adapter;
            _adapter?.Attach(this);
            Rebind();
        }

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            _layout = layout;
            Rebind();
        }

        public virtual void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);

        public virtual void ScrollToPosition(int position) => _layout?.ScrollToPosition(position);

        /// <summary>Makes one view holder per adapter item and shows their item views, as a layout pass does.</summary>
        internal void Rebind()
        {
            RemoveAllViews();
            _holders.Clear();
            if (_adapter == null || _layout == null)
            {
                return;
            }

            for (var position = 0; position < _adapter.ItemCount; position++)
            {
                var holder = _adapter.OnCreateViewHolder(this, _adapter.GetItemViewType(position));
                holder.AdapterPosition = position;
                holder.ItemId = _adapter.GetItemId(position);
                _adapter.OnBindViewHolder(holder, position);
                _holders.Add(holder);
                AddView(holder.ItemView);
            }
        }

        public abstract partial class Adapter : Java.Lang.Object
        {
            private readonly List<RecyclerView> _views = new List<RecyclerView>();

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public abstract int ItemCount { get; }

            public virtual long GetItemId(int position) => NoId;

            public virtual int GetItemViewType(int position) => 0;

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public void NotifyDataSetChanged() => Refresh();

            public void NotifyItemMoved(int fromPosition, int toPosition) => Refresh();

            internal void Attach(RecyclerView view) => _views.Add(view);

            internal void Detach(RecyclerView view) => _views.Remove(view);

            private void Refresh()
            {
                foreach (var view in _views.ToArray())
                {
                    view.Rebind();
                }
            }
        }

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView));
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public View ItemView { get; }

            public int AdapterPosition { get; internal set; } = NoPosition;

            public long ItemId { get; internal set; } = NoId;
        }

        public abstract partial class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager()
            {
            }

            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>The first item position shown.</summary>
            public int FirstPosition { get; private set; }

            public virtual void ScrollToPosition(int position) => FirstPosition = position;
        }

        public abstract partial class ItemDecoration : Java.Lang.Object
        {
            protected ItemDecoration()
            {
            }

            protected ItemDecoration(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }
        }

        public const int NoPosition = -1;
        public const long NoId = -1;
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual int Orientation { get; set; }

        public virtual bool ReverseLayout { get; set; }
    }

    public partial class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Vertical = 1;

        public DividerItemDecoration(Context context, int orientation)
        {
            Orientation = orientation;
        }

        public int Orientation { get; }
    }

    /// <summary>Drag and swipe of items, decided by its callback.</summary>
    public partial class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1;
        public const int Down = 2;
        public const int ActionStateIdle = 0;
        public const int ActionStateSwipe = 1;
        public const int ActionStateDrag = 2;

        private static readonly ConditionalWeakTable<RecyclerView, ItemTouchHelper> Attached = new ConditionalWeakTable<RecyclerView, ItemTouchHelper>();

        private readonly Callback _callback;

        public ItemTouchHelper(Callback callback)
        {
            _callback = callback;
        }

        public virtual void AttachToRecyclerView(RecyclerView recyclerView)
        {
            if (recyclerView != null)
            {
                Attached.AddOrUpdate(recyclerView, this);
            }
        }

        /// <summary>Host input: the person drags the item at one position over the item at another, one step at a time as the finger moves. Returns false when the list does not allow it.</summary>
        public static bool DragItem(RecyclerView recyclerView, int fromPosition, int toPosition)
        {
            if (!Attached.TryGetValue(recyclerView, out var helper) || fromPosition == toPosition ||
                fromPosition < 0 || toPosition < 0 || fromPosition >= recyclerView.Holders.Count || toPosition >= recyclerView.Holders.Count)
            {
                return false;
            }

            var holder = recyclerView.Holders[fromPosition];
            var dragFlags = (helper._callback.GetMovementFlags(recyclerView, holder) >> (ActionStateDrag * 8)) & 0xFF;
            if ((dragFlags & (toPosition < fromPosition ? Up : Down)) == 0)
            {
                return false;
            }

            helper._callback.OnSelectedChanged(holder, ActionStateDrag);
            var step = toPosition < fromPosition ? -1 : 1;
            for (var at = fromPosition; at != toPosition; at += step)
            {
                var moving = recyclerView.Holders[at];
                var target = recyclerView.Holders[at + step];
                if (!helper._callback.OnMove(recyclerView, moving, target))
                {
                    break;
                }
            }

            helper._callback.ClearView(recyclerView, holder);
            helper._callback.OnSelectedChanged(null, ActionStateIdle);
            return true;
        }

        public abstract partial class Callback : Java.Lang.Object
        {
            protected Callback()
            {
            }

            protected Callback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>Idle-state directions in the low byte, swipe directions in the second, drag directions in the third.</summary>
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) =>
                ((dragFlags | swipeFlags) << (ActionStateIdle * 8)) | (swipeFlags << (ActionStateSwipe * 8)) | (dragFlags << (ActionStateDrag * 8));

            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);

            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);

            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
            }

            public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
            {
            }
        }
    }
}
