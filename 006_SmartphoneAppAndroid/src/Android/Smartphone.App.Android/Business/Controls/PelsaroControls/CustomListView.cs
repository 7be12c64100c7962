using Smartphone.Core.Business.Configuration.Actions;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public static class CustomListView
    {
        /// <summary>
        /// The form actions the app's list controls raise.
        /// </summary>
        public enum DynamicActions
        {
            /// <summary>
            /// A toggle was switched on or off.
            /// </summary>
            Changed = (int)ActionType.CheckboxChange,
        }
    }
}
