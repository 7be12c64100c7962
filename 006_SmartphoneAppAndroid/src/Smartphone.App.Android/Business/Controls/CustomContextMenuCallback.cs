/*
 * Action-mode callback that lets the mode start and, each time its menu is prepared, removes the
 * item whose id is ShareText; item clicks are left unhandled by returning false.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;

using Java.Lang;

namespace Smartphone.App.Android.Business.Controls
{
    public class CustomContextMenuCallBack : Object, ActionMode.ICallback
    {
        private const int ShareText = 16908341;

        public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
        {
            return false;
        }

        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            return true;
        }

        public void OnDestroyActionMode(ActionMode mode)
        {
            
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            menu.RemoveItem(ShareText);
            return true;
        }
    }

}
