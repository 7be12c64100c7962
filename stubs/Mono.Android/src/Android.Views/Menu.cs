// Stand-in for Android.Views menus: IMenu, IMenuItem, ActionMode (Mono.Android); members the app calls only.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Views
{
    public partial interface IMenu : IJavaObject
    {
        int Size();

        IMenuItem GetItem(int index);

        IMenuItem FindItem(int id);

        IMenuItem Add(int groupId, int itemId, int order, string title);

        void RemoveItem(int id);

        void Clear();
    }

    public partial interface IMenuItem : IJavaObject
    {
        int ItemId { get; }

        string Title { get; }

        bool IsVisible { get; }
    }

    /// <summary>A list of menu items, in their order.</summary>
    public sealed partial class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItem> _items = new List<MenuItem>();

        public int Size() => _items.Count;

        public IMenuItem GetItem(int index) => _items[index];

        public IMenuItem FindItem(int id) => _items.FirstOrDefault(item => item.ItemId == id);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, title);
            _items.Add(item);
            return item;
        }

        public void RemoveItem(int id) => _items.RemoveAll(item => item.ItemId == id);

        public void Clear() => _items.Clear();

        private sealed class MenuItem : Java.Lang.Object, IMenuItem
        {
            public MenuItem(int itemId, string title)
            {
                ItemId = itemId;
                Title = title;
            }

            public int ItemId { get; }

            public string Title { get; }

            public bool IsVisible => true;
        }
    }

    /// <summary>The contextual bar of a text selection (cut/copy/paste...), shown with its callback.</summary>
    public abstract partial class ActionMode : Java.Lang.Object
    {
        public abstract IMenu Menu { get; }

        public abstract void Finish();

        public partial interface ICallback : IJavaObject
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);

            bool OnCreateActionMode(ActionMode mode, IMenu menu);

            void OnDestroyActionMode(ActionMode mode);

            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
    }
}
