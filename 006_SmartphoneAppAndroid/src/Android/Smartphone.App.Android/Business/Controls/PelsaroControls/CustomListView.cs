using Smartphone.Core.Business.Configuration.Actions;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public static class CustomListView
    {
        /// <summary>
        /// The actions the list controls raise, by their action type
        /// </summary>
        public enum DynamicActions
        {
            Changed = (int)ActionType.Changed
        }
    }
}
