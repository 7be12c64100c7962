namespace Evsanix.DataCapture.Core.Additions
{
    public static class PluginInfo
    {
        /// <summary>
        /// The framework name the data capture context reports for this plugin.
        /// </summary>
        public const string FrameworkName = "xamarin-android";
    }
}
