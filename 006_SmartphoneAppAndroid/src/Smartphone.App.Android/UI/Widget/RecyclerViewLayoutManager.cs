using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace Smartphone.App.Android.UI.Widget
{
    /// <summary>
    /// Lays the items of a list out in one direction, and tells the list each time it has laid out a new set of items
    /// (the list controls then ask for more items, run their final rules or refresh)
    /// </summary>
    public class RecyclerViewLayoutManager : LinearLayoutManager
    {
        private readonly DragDropListView _listView;
        private int _loadedItemCount = -1;

        public RecyclerViewLayoutManager(Context context, int orientation, bool reverseLayout, DragDropListView listView)
            : base(context, orientation, reverseLayout)
        {
            _listView = listView;
        }

        public override void OnLayoutCompleted(RecyclerView.State state)
        {
            base.OnLayoutCompleted(state);

            // A layout pass over the same items is not a new load
            if (state.ItemCount != _loadedItemCount)
            {
                _loadedItemCount = state.ItemCount;
                _listView?.FireListLoadCompleted();
            }
        }
    }
}
