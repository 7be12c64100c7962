namespace Smartphone.App.Android.UI.Adapters
{
    /// <summary>
    /// An adapter told of the items the person drags or swipes (see ItemTouchCallback)
    /// </summary>
    public interface IItemTouchAdapter
    {
        void OnItemMoved(int fromPosition, int toPosition);

        void OnItemDropped();

        void OnSwiped();
    }
}
