using AndroidX.RecyclerView.Widget;

namespace Smartphone.App.Android.UI.Adapters
{
    /// <summary>
    /// Base for RecyclerView adapters that carries the drag and swipe flags and empty item-touch
    /// callbacks, which subclasses override as needed.
    /// </summary>
    public abstract class RecyclerViewAdapter : RecyclerView.Adapter, IItemTouchAdapter
    {
        public bool IsDraggable { get; set; }
        public bool IsSwipable { get; set; }

        public virtual void OnItemMoved(int fromPosition, int toPosition)
        {
        }
        
        public virtual void OnItemDropped()
        {
        }
        
        public virtual void OnSwiped()
        {
        }
    }
}
