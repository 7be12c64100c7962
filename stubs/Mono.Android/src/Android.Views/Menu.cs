// Stand-in for Android.Views menus: IMenu, IMenuItem, ActionMode (Mono.Android); members the app calls only.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Views
{
    public partial interface IMenu : IJavaObject
    {
        void RemoveItem(int id);
    }

    public partial interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
    }

    /// <summary>A list of menu items, in their order.</summary>
    public sealed partial class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItem> _items = new List<MenuItem>();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, title);
            _items.Add(item);
            return item;
        }

        public void RemoveItem(int id) => _items.RemoveAll(item => item.ItemId == id);

        private sealed class MenuItem : Java.Lang.Object, IMenuItem
        {
            public MenuItem(int itemId, string title)
            {
                ItemId = itemId;
                Title = title;
            }

            public int ItemId { get; }

            public string Title { get; }
        }
    }

    /// <summary>The contextual bar of a text selection (cut/copy/paste...), shown with its callback.</summary>
    public abstract partial class ActionMode : Java.Lang.Object
    {
        public partial interface ICallback : IJavaObject
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);

            bool OnCreateActionMode(ActionMode mode, IMenu menu);

            void OnDestroyActionMode(ActionMode mode);

            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
    }
}
