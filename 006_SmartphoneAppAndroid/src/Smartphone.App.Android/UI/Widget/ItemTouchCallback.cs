/*
 * Connects ItemTouchHelper to a RecyclerViewAdapter. Items can be dragged up or down only while
 * the adapter is draggable, each move is forwarded to it, and the held row is tinted. Swiping is
 * never enabled.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.UI.Adapters;

namespace Smartphone.App.Android.UI.Widget
{

    public class ItemTouchCallback : ItemTouchHelper.Callback
    {
        private readonly RecyclerViewAdapter _adapter;

        public ItemTouchCallback(RecyclerViewAdapter adapter)
        {
            this._adapter = adapter;
        }

        public override int GetMovementFlags(RecyclerView p0, RecyclerView.ViewHolder p1)
        {
            // Drag flags are up and down, or 0 when there is no adapter or it is not draggable.
            // Swipe flags are 0.
            return MakeMovementFlags(_adapter != null && _adapter.IsDraggable
                ? (int) (ItemTouchHelper.Up | ItemTouchHelper.Down)
                : 0, 0);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            // Returning true tells ItemTouchHelper that the move was accepted.
            _adapter.OnItemMoved(viewHolder.AdapterPosition, target.AdapterPosition);

            return true;
        }

        /// <summary>
        /// Runs when the interaction ends. It removes the tint from OnSelectedChanged and tells the
        /// adapter the item was dropped.
        /// </summary>
        public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            ((ViewGroup) viewHolder?.ItemView)?.GetChildAt(0)?.Background?.ClearColorFilter();

            _adapter.OnItemDropped();

            base.ClearView(recyclerView, viewHolder);
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
        }

        public override void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
        {
            // A null holder is skipped by the pattern match, so no tint is applied.
            if (viewHolder?.ItemView is ViewGroup viewGroup)
            {
                viewGroup.GetChildAt(0)?.Background?.SetColorFilter(new PorterDuffColorFilter(ThemeProvider.ListItemDrugDropColor, PorterDuff.Mode.SrcAtop));
            }

            base.OnSelectedChanged(viewHolder, actionState);
        }
    }
}
