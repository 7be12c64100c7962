using Smartphone.Core.Business.Configuration.Actions;

namespace Smartphone.App.Android.Business.Controls
{
    /// <summary>
    /// The form actions the app's controls raise by number.
    /// </summary>
    public static class DynamicActions
    {
        /// <summary>
        /// A toggle was switched on or off.
        /// </summary>
        public const int Changed = (int)ActionType.CheckboxChange;
    }
}
